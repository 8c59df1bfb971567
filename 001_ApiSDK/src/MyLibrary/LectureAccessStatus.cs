namespace ApiSDK.MyLibrary
{
    /// <summary>
    /// Values of a lecture's AccessStatus: 0 the member may play it, 1 it must be bought first.
    /// </summary>
    public static class LectureAccessStatus
    {
        public const int HasAccess = 0;
        public const int NoAccess = 1;
    }

    /// <summary>
    /// Publication-date filter choices: any date, or the last 30, 60 or 365 days.
    /// </summary>
    public enum PubDateType
    {
        all,
        days30,
        days60,
        days365
    }
}
