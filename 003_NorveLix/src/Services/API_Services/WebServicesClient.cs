/*
 * Sends JSON requests through RestSharp and folds every outcome into a JsonRes<T> holding a status
 * code, an error text and the raw response body, leaving parsing to callers. ExecuteRestAPI relies
 * on a cookie session: on a 401 it logs in through the account service, keeps the session cookie
 * in a shared container and replays the request once. Execute uses bearer tokens kept in
 * SecureStorage, logging in first when either token is absent and calling the refresh endpoint on
 * a 401 before replaying. Both methods call themselves for the login or refresh step, and both
 * retry that step only while it times out.
 */
using NorveLix.Models;
using Newtonsoft.Json;
using Plugin.Connectivity;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace NorveLix.Services.API_Services
{

    class WebServicesClient
    {

        /// <summary>
        /// Limit the login and refresh loops count toward; the two methods step their counters
        /// differently.
        /// </summary>
        private static int NoOfRetrys = 3;
        /// <summary>
        /// Applied to each RestClient as its timeout in milliseconds, so 60 seconds.
        /// </summary>
        private static int TimeOutIntervel = 60000;
        /// <summary>
        /// One container shared by every client both methods build, so cookies set by a login
        /// response go out again with later requests.
        /// </summary>
        private static CookieContainer cookieContainer = new CookieContainer() { };

        /// <summary>
        /// Returns 5001 without any network call when offline; otherwise the HTTP status,
        /// RestSharp's error message and the body, or a local code when the re-login path gives up.
        /// </summary>
        public static async Task<JsonRes<T>> ExecuteRestAPI<T>(string url, Method mode, Dictionary<string, object> prams)
        {
            // Return if not connected to Internet
            if (!CrossConnectivity.Current.IsConnected)
            {
                var connectionModel = new JsonRes<T>()
                {
                    Status = 5001,
                    Error = "Internet not connected",
                    Message = null
                };
                return connectionModel;
            }

            // A new client is built per call, but it points at the shared cookie container, so
            // session state survives between calls.
            var client = new RestClient(url)
            {
                Timeout = TimeOutIntervel,
            };
            client.CookieContainer = cookieContainer;
            int NoOfTrys = 0;
            var request = new RestRequest(mode);

            // ApiVersion v1.3 is sent only by this method; Execute sends a version header instead.
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            request.AddHeader("ApiVersion", "v1.3");
            if (prams != null)
            {
                request.RequestFormat = DataFormat.None;
                // Every value becomes its ToString text before serialization, so {"count": 5} goes
                // out as {"count":"5"}; a null value throws NullReferenceException here, before
                // the try, so it reaches the caller.
                request.AddJsonBody(JsonConvert.SerializeObject(
                    prams.ToDictionary(item => item.Key.ToString(), item => item.Value.ToString())));
            }

            // Status 0 with a null body is what the caller sees when ExecuteAsync throws before
            // these are set.
            string JsonString = null;
            int StatusCode = 0;
            string ErrorMessage = null;
            try
            {
                var response = await client.ExecuteAsync(request);
                StatusCode = (int)response.StatusCode;
                ErrorMessage = response.ErrorMessage;
                JsonString = response.Content;
                // Only a 401 enters the login loop; every other status falls through to the plain
                // result at the end.
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    // login again with default username & password & then try
                    JsonRes<JsonRes<Dictionary<string, string>>> dataCall;
                    do
                    {
                        Dictionary<string, object> LoginPrams = new Dictionary<string, object>()
                        {
                        { "Username", "test.user@mail.example"},
                        { "Password", "<password>"},
                        };
                        // The login goes through this same method, so it gets the connectivity
                        // check, the shared cookie container and its own 401 handling.
                        dataCall = await ExecuteRestAPI<JsonRes<Dictionary<string,string>>>(Constants.EnvironmentUrl + "/services/account/login", Method.POST, LoginPrams);
                        // The session cookie is looked up on the first response, the one that
                        // returned 401, and copied into the shared container when present;
                        // SingleOrDefault throws if that response has more than one cookie with
                        // this name.
                        var cookieResponse = response.Cookies.SingleOrDefault(x => x.Name == "ASP.NET_SessionId");
                        if (cookieResponse != null)
                        {
                            cookieContainer.Add(new Cookie(cookieResponse.Name, cookieResponse.Value, cookieResponse.Path, cookieResponse.Domain));
                        }
                        // After a successful login the same request object is sent again once, and
                        // its result is returned whatever its status.
                        if (dataCall.Status == 200)
                        {
                            JsonString = null;
                            StatusCode = 0;
                            ErrorMessage = null;
                            try
                            {
                                var response1 = await client.ExecuteAsync(request);

                                StatusCode = (int)response1.StatusCode;
                                JsonString = response1.Content;
                                ErrorMessage = response1.ErrorMessage;
                            }
                            catch (Exception ex)
                            {
                                ErrorMessage = ex.Message;
                            }
                            var connectionModel = new JsonRes<T>()
                            {
                                Status = StatusCode,
                                Error = ErrorMessage,
                                Message = JsonString,
                            };
                            return connectionModel;
                        }
                        else if (dataCall.Status != 408)
                        {
                            var returnModel = new JsonRes<T>()
                            {
                                Status = 5002,
                                Error = "Something went wrong",
                                Message = null
                            };
                            return returnModel;
                        }
                        // With NoOfRetrys 3 the counter runs 1, 2, 3, so three consecutive 408
                        // responses from login end the loop.
                        NoOfTrys = NoOfTrys + 1;
                    } while (NoOfTrys != NoOfRetrys);

                    // After the last 408 the result carries local status 1002 and the login call's
                    // error text.
                    var retryModel = new JsonRes<T>()
                    {
                        Status = 1002,
                        Error = dataCall.Error,
                        Message = null
                    };
                    return retryModel;
                }

            }
            catch (Exception ex)
            {
                // An exception anywhere in the try, the login loop included, ends in the plain
                // result below with whatever status and body were set before it.
                ErrorMessage = ex.Message;
            }
            var connectionModelReturn = new JsonRes<T>()
            {
                Status = StatusCode,
                Error = ErrorMessage,
                Message = JsonString,
            };
            return connectionModelReturn;
        }





        /// <summary>
        /// Returns 5001 when offline and 5002 when tokens cannot be read, stored or obtained;
        /// otherwise the same status, error and body shape as ExecuteRestAPI.
        /// </summary>
        public static async Task<JsonRes<T>> Execute<T>(string url, Method mode, Dictionary<string, object> prams)
        {

            // Return if not connected to Internet
            if (!CrossConnectivity.Current.IsConnected)
            {
                var connectionModel = new JsonRes<T>()
                {
                    Status = 5001,
                    Error = "Internet not connected",
                    Message = null
                };
                return connectionModel;
            }

            var client = new RestClient(url)
            {
                Timeout = TimeOutIntervel,
            };
            client.CookieContainer = cookieContainer;
            int NoOfTrys = 0;
            var request = new RestRequest(mode);

            string oauthToken;
            string oauthRefreshToken;
            try
            {
                // An exception reading either token ends the call with 5002 before any request is
                // sent.
                oauthToken = await SecureStorage.GetAsync(Constants.kToken);
                oauthRefreshToken = await SecureStorage.GetAsync(Constants.kRefreshToken);
            }
            catch (Exception e)
            {
                //return error
                var connectionModel = new JsonRes<T>()
                {
                    Status = 5002,
                    Error = "Error while fetching token details",
                    Message = null
                };
                return connectionModel;
            }



            // The header is added only when both tokens are stored; with either missing the method
            // logs in first.
            if (oauthToken != null && oauthRefreshToken != null)
            {
                request.AddHeader("Authorization", "Bearer " + oauthToken);
            }
            else
            {
                // The login call re-enters this method with the service account's email in prams,
                // and that match skips this block, so the login request itself goes out with no
                // Authorization header instead of recursing again.
                if (prams == null || !prams.TryGetValue("email", out var email) || !Equals(email, "service.account@mail.example"))
                {
                    Dictionary<string, object> prams1 = new Dictionary<string, object>()
                {

                    { "email", "service.account@mail.example" },
                    { "password",  "<password>" },
                };
                    // Tokens stored here are also applied to this request.
                    var dataCall = await Execute<LoginModel>(Constants.EnvironmentQAUrl + "/api/mobile/v1/Account/login", Method.POST, prams1);

                    // Only a 200 from login is used; any other status, 5001 from the nested call
                    // included, ends with 5002.
                    if (dataCall.Status == 200)
                    {
                        try
                        {
                            // An exception from GetObject or from either storage write ends the
                            // call with 5002.
                            var LoginTokenObj = dataCall.GetObject();
                            await SecureStorage.SetAsync(Constants.kToken, LoginTokenObj.Token);
                            await SecureStorage.SetAsync(Constants.kRefreshToken, LoginTokenObj.RefreshToken);
                            oauthToken = LoginTokenObj.Token;
                            // The refresh token is read back from storage rather than from the
                            // login object; the refresh loop below sends it with oauthToken.
                            oauthRefreshToken = await SecureStorage.GetAsync(Constants.kRefreshToken);
                            request.AddHeader("Authorization", "Bearer " + oauthToken);
                        }
                        catch (Exception e)
                        {
                            //return error
                            var connectionModel = new JsonRes<T>()
                            {
                                Status = 5002,
                                Error = "Error while storing token details",
                                Message = null
                            };
                            return connectionModel;
                        }
                    }
                    else
                    {
                        var connectionModel = new JsonRes<T>()
                        {
                            Status = 5002,
                            Error = "Login service not responding",
                            Message = null
                        };
                        return connectionModel;
                    }
                }
            }

            // Added after any Authorization header, so every request built here carries version 1
            // and the JSON content type whichever branch ran.
            request.AddHeader("version", "1");
            request.AddHeader("Content-Type", "application/json; charset=utf-8");
            if (prams != null)
            {
                request.RequestFormat = DataFormat.None;
                request.AddJsonBody(JsonConvert.SerializeObject(
                    prams.ToDictionary(item => item.Key.ToString(), item => item.Value.ToString())));
            }

            string JsonString = null;
            int StatusCode = 0;
            string ErrorMessage = null;
            try
            {
                var response = await client.ExecuteAsync(request);
                StatusCode = (int)response.StatusCode;
                ErrorMessage = response.ErrorMessage;
                JsonString = response.Content;
                // A 401 starts the refresh path with the tokens this call began with or just
                // obtained; other statuses fall through to the plain result.
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    JsonRes<LoginModel> dataCall;
                    do
                    {
                        Dictionary<string, object> prams1 = new Dictionary<string, object>()
                        {

                        { "token", oauthToken},
                        { "refreshToken",  oauthRefreshToken},
                        };
                        // The refresh request re-enters Execute, which reads the tokens from
                        // SecureStorage again and sends the stored token as its bearer header when
                        // both are present.
                        dataCall = await Execute<LoginModel>(Constants.EnvironmentQAUrl + "/api/mobile/v1/Account/refresh", Method.POST, prams1);

                        // On 200 the new tokens are stored first; a storage failure returns 5002
                        // without resending the original request.
                        if (dataCall.Status == 200)
                        {
                            try
                            {
                                LoginModel LoginTokenObj = dataCall.GetObject();
                                await SecureStorage.SetAsync(Constants.kToken, LoginTokenObj.Token);
                                await SecureStorage.SetAsync(Constants.kRefreshToken, LoginTokenObj.RefreshToken);
                            }
                            catch (Exception e)
                            {
                                //return error
                                var connectionModel = new JsonRes<T>()
                                {
                                    Status = 5002,
                                    Error = "Error while storing token details",
                                    Message = null
                                };
                                return connectionModel;
                            }
                            JsonString = null;
                            StatusCode = 0;
                            ErrorMessage = null;
                            try
                            {
                                // The same request object is resent, with its Authorization header
                                // replaced by the refreshed token.
                                request.Parameters.RemoveAll(p => p.Type == ParameterType.HttpHeader && p.Name == "Authorization");
                                request.AddHeader("Authorization", "Bearer " + dataCall.GetObject().Token);
                                response = await client.ExecuteAsync(request);

                                StatusCode = (int)response.StatusCode;
                                JsonString = response.Content;
                                ErrorMessage = response.ErrorMessage;
                            }
                            catch (Exception ex)
                            {
                                ErrorMessage = ex.Message;
                            }

                            // The replayed request's result is returned whatever its status, so a
                            // second 401 is not refreshed again.
                            var resultModel = new JsonRes<T>()
                            {
                                Status = StatusCode,
                                Error = ErrorMessage,
                                Message = JsonString,
                            };
                            return resultModel;
                        }
                        else if (dataCall.Status != 408 && dataCall.Status != 504)
                        {
                            var returnModel = new JsonRes<T>()
                            {
                                Status = 5002,
                                Error = "Something went wrong",
                                Message = null
                            };
                            return returnModel;
                        }
                        // The first failed attempt adds 2 and later ones add 1, so with NoOfRetrys
                        // 3 the counter goes 2 then 3 and refresh is tried at most twice.
                        NoOfTrys = NoOfTrys == 0 ? NoOfTrys + 2 : NoOfTrys + 1;
                    } while (NoOfTrys != NoOfRetrys);

                    // After the last retryable failure the result carries 1002 and the refresh
                    // call's error text.
                    var retryModel = new JsonRes<T>()
                    {
                        Status = 1002,
                        Error = dataCall.Error,
                        Message = null
                    };
                    return retryModel;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            // Reached for any non-401 response and after caught exceptions; StatusCode stays 0
            // when the request threw before a response was read.
            var connectionModelReturn = new JsonRes<T>()
            {
                Status = StatusCode,
                Error = ErrorMessage,
                Message = JsonString,
            };
            return connectionModelReturn;
        }

    }


}
