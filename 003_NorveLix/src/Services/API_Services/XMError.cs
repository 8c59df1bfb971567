namespace NorveLix.Services.API_Services
{
    /// <summary>
    /// What went wrong in a server call, for the page that made it.
    /// </summary>
    public class XMError
    {
        public ErrorCode ErrorCode { get; set; }

        public string ErrorMsg { get; set; }
    }

    /// <summary>
    /// The kinds of failure a page tells apart.
    /// </summary>
    public enum ErrorCode
    {
        SomethingWentWrong,
        LoginRequired,
        ApiErrors
    }
}
