/*
 * Generic reply with a success flag, a message and an untyped object in Data.
 */
namespace ApiSDK.Tracker
{
    public class StateOfLicensureResponse
    {
        public StateOfLicensureResponse()
        {
        }

        public bool Success { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }
    }
}
