/*
 * Shape of a login response in JSON: a token, a refresh token, a success flag and a list of error
 * messages. All four keys are Required.Always, so Newtonsoft rejects a response that is missing
 * any of them.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace NorveLix.Models
{
    [JsonObject]
    class LoginModel
    {
        [JsonProperty("token", Required = Required.Always)]
        public string Token { get; set; }

        [JsonProperty("success", Required = Required.Always)]
        public bool Success { get; set; }

        [JsonProperty("errors", Required = Required.Always)]
        public ObservableCollection<string> Errors { get; set; }

        [JsonProperty("refreshToken", Required = Required.Always)]
        public string RefreshToken { get; set; }
    }
}
