namespace ApiSDK.Utils
{
    /// <summary>
    /// Values shared by the requests the SDK builds.
    /// </summary>
    public static class ApiConstants
    {
        /// <summary>
        /// Lectures asked for per page of a library or search list.
        /// </summary>
        public const int kLibraryPageSize = 20;
    }
}
