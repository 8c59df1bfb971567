/*
 * Describes one licensure state: its ID, name and abbreviation, whether a state licence ID is
 * required, and string lists of customer states and requirements.
 */
using System.Collections.Generic;

namespace ApiSDK.Tracker
{
    public class StateOfLicensure
    {
        public StateOfLicensure()
        {
        }

        public int ID { get; set; }
        public string StateName { get; set; }
        public bool RequireStateLicenceID { get; set; }
        public string StateAbrv { get; set; }
        public List<string> Customer_State { get; set; }
        public List<string> Requirements { get; set; }
    }
}
