using System.Collections.Generic;

namespace ApiSDK.Authentication
{
    /// <summary>
    /// The tokens the server issues on Login and Refresh: a JWT access token carrying the member's
    /// claims and a refresh token that buys the next pair.
    /// </summary>
    public class AuthenticationResult
    {
        public string Token { get; set; }
        public string RefreshToken { get; set; }
        public bool Success { get; set; }
        public List<string> Errors { get; set; }
    }

    /// <summary>
    /// The expired access token and its refresh token, swapped for a new pair.
    /// </summary>
    public class RefreshTokenRequest
    {
        public string Token { get; set; }
        public string RefreshToken { get; set; }
    }
}
