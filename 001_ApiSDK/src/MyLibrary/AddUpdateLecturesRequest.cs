/*
 * Request body holding a list of lecture IDs and a flag for whether they come from the catalog.
 */
using System.Collections.Generic;


namespace ApiSDK.MyLibrary
{
    public class AddUpdateLecturesRequest
    {
        public AddUpdateLecturesRequest()
        {
            
        }
        public List<int> Lectures { get; set; }
        public bool IsFromCatalog { get; set; }
    }
}
