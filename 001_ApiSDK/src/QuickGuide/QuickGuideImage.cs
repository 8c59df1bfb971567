/*
 * Holds one image URL, set in the constructor and exposed by a plain read-write property.
 */
namespace ApiSDK.QuickGuide
{
    public class QuickGuideImage
    {
        string imageURL;

        public QuickGuideImage(string aImageURL)
        {
            this.ImageURL = aImageURL; 
        }

        public string ImageURL
        {
            get => imageURL;
            set => imageURL = value;
        }
    }
}
