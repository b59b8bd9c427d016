/*
 * Wraps a remote REST API for a learning app: phone verification and sign-in, profile updates,
 * wallet charging and history, messages, course trees, payments, discounts and home-page slides.
 * Each public method builds a new RestClient for baseUrl plus an endpoint path, attaches basic
 * auth from the shared credential fields, sends every value as a query parameter, executes
 * synchronously and maps the Json.NET-parsed body into model objects handed back through ref
 * parameters. Most methods return response.IsSuccessful and report failures through a ref message
 * looked up by id in MessageReturn. Exceptions, including JSON keys that are absent, are logged
 * and turned into the ConnectionError message with a false result. CheckVerificationCode is the
 * only method that reads an api_token from a response; the other user calls take uuid and apiToken
 * as arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using CaldaTec.Model.ModelClass;
using User = CaldaTec.Model.ModelClass.ApiUser;
using CaldaTec.Public;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using RestSharp.Authenticators;
using CaldaTec.Enum;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace CaldaTec.Logic
{
    /// <summary>
    /// Process-wide service object: the private constructor blocks outside construction, so callers
    /// reach it only through GetInstance. Its fields are request defaults shared by every call.
    /// </summary>
    public sealed class BusinessLogic
    {
        /// <summary>
        /// Cached single instance, created on the first GetInstance call and returned on all later
        /// calls.
        /// </summary>
        private static BusinessLogic _instance;
        /// <summary>
        /// Credentials handed to the HttpBasicAuthenticator of every client this class builds;
        /// nothing in this class reassigns them.
        /// </summary>
        private string apiUser = "";
        private string apiPassword = "";
        /// <summary>
        /// Sent as the page parameter by the list calls; nothing here changes it, so those calls
        /// always request the first page.
        /// </summary>
        private string pageNo = "1";
        /// <summary>
        /// Sent as the version parameter on most calls; GetSpecialOffer sends this same value under
        /// the name code instead.
        /// </summary>
        private string version = "1";
        /// <summary>
        /// The file_type GetCourseClassesAll sends. GetSingleCourse uses its own "-1" and leaves it
        /// empty.
        /// </summary>
        private string fileType = "";
        /// <summary>
        /// Sent as device_os on nearly every request; SendMessage sends an empty device_os instead
        /// of this value.
        /// </summary>
        private string deviceOs = "3";
        /// <summary>
        /// Sent as learning_status by both /product/single calls, GetCourseClassesAll and
        /// GetSingleCourse.
        /// </summary>
        private string learningStatus = "2";
        /// <summary>
        /// This and the next two readonly fields are read from ResourceReader once, when the single
        /// instance is constructed, so they keep those values for the lifetime of that instance.
        /// osName goes out as name in CheckVerificationCode.
        /// </summary>
        private readonly string osName = ResourceReader.GetInstance().GetOsName();
        private readonly string baseUrl = ResourceReader.GetInstance().GetApiUrl();
        /// <summary>
        /// Sent as device_id by SendVerificationCode and CheckVerificationCode.
        /// </summary>
        private readonly string macAddress = ResourceReader.GetInstance().GetDeviceId();

        /// <summary>
        /// Empty private constructor; the field initializers above run here, which is when
        /// ResourceReader is first consulted by this class.
        /// </summary>
        private BusinessLogic()
        {
        }
        /// <summary>
        /// The null-coalescing expression returns the cached instance if present; otherwise it
        /// assigns a new one and returns it, so the first caller pays for the ResourceReader reads.
        /// </summary>
        public static BusinessLogic GetInstance()
        {
            return _instance ?? (_instance = new BusinessLogic());
        }

        /// <summary>
        /// Has the shape of a RemoteCertificateValidationCallback. It returns true only when the
        /// platform found no SslPolicyErrors and the certificate subject contains the fixed text;
        /// for example, a fully valid chain whose subject lacks that text still yields false, and
        /// any policy error yields false before the subject is read.
        /// </summary>
        private static bool ValidateRemoteCertificate(object sender, X509Certificate cert,
            X509Chain chain, SslPolicyErrors policyErrors)
        {
            return policyErrors == SslPolicyErrors.None && cert.Subject.Contains("academy.example");
        }
        #region Login,Logout,SignUp

        /// <summary>
        /// Posts the phone number, country code and device identity to /user/store. Known failure
        /// statuses are mapped to specific messages before the body is touched; any other status
        /// falls to the default branch, where success is IsSuccessful and responseDetails is filled
        /// from the top-level status, active_duration and expire_time keys.
        /// </summary>
        public bool SendVerificationCode(string mobileNumber, string countryCode, ref string responseMessage, ref UserSendVerficationResponse responseDetails)
        {
            try
            {
                // Stays null when the body is empty; a successful status with an empty body then
                // fails when the initializer indexes it, and the catch turns that into
                // ConnectionError with false.
                JObject responseObject = null;

                var client = new RestClient(baseUrl + "/user/store")
                {
                    Authenticator = new HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestRequest("", Method.POST);
                request.AddQueryParameter("countryCode", countryCode);
                request.AddQueryParameter("mobile", mobileNumber);
                request.AddQueryParameter("device_id", macAddress);
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("version", version);

                var response = client.Execute(request);
                // The switch is checked before any parsing, so Conflict, RequestEntityTooLarge,
                // NotAcceptable and no-response results return false without reading the body;
                // responseDetails is left as the caller passed it.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Conflict:
                        {
                            responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConfilctError");
                            return false;
                        }
                    case HttpStatusCode.RequestEntityTooLarge:
                        {
                            responseMessage = MessageReturn.GetInstance().ReturnMessageById("RequestEntityTooLargeError");
                            return false;
                        }
                    case HttpStatusCode.NotAcceptable:
                        {
                            responseMessage = MessageReturn.GetInstance().ReturnMessageById("PhoneNumberIsNotAcceptable");
                            return false;
                        }
                    // RestSharp reports status 0 when no HTTP response arrived at all, for example
                    // when the connection failed; Execute records such transport errors on the
                    // response rather than throwing, so this case is how they surface here.
                    case 0:
                        {
                            responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                            return false;
                        }

                    default:
                        // Setting ContentType only changes this response object; the parsing below
                        // does not depend on it.
                        response.ContentType = "application/json";

                        // This check uses IsNullOrEmpty, so a whitespace-only body still goes to
                        // JObject.Parse; a body that is not a JSON object fails to parse and the
                        // catch returns false with ConnectionError.
                        if (!string.IsNullOrEmpty(response.Content))
                        {
                            responseObject = JObject.Parse(response.Content);
                        }
                        // IsSuccessful needs both a completed transport and a 2xx status, so any
                        // other status reaching this default branch, such as 401 or 500, returns
                        // false with responseMessage untouched.
                        var result = response.IsSuccessful;
                        if (result)
                        {

                            responseDetails = new UserSendVerficationResponse
                            {
                                Status = responseObject["status"].ToString(),
                                Active_duration = responseObject["active_duration"].ToString(),
                                Expire_time = responseObject["expire_time"].ToString(),
                            };
                        }
                        return result;
                }
            }
            catch (Exception ex)
            {
                // Catches parse errors, keys that index to null and then get ToString, and any
                // other exception; all of them end as ConnectionError and false.
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }

        }

        /// <summary>
        /// Posts the verification code with the phone number and device identity to
        /// /user/verification. On success the User is built from the nested data object, including
        /// the api_token and uuid that other calls take as arguments. On failure with a body, the
        /// server's own message is copied when its status is false. A no-response result overrides
        /// any message with ConnectionError.
        /// </summary>
        public bool CheckVerificationCode(string verificationCode, string mobileNumber, string countryCode, ref string responseMessage, ref User userInfo)
        {
            try
            {
                JObject responseObject = null;

                var client = new RestSharp.RestClient(baseUrl + "/user/verification")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.POST);
                request.AddQueryParameter("countryCode", countryCode);
                request.AddQueryParameter("mobile", mobileNumber);
                request.AddQueryParameter("verification_code", verificationCode);
                request.AddQueryParameter("device_id", macAddress);
                request.AddQueryParameter("name", osName);
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("version", version);

                var response = client.Execute(request);
                response.ContentType = "application/json";
                // IsNullOrWhiteSpace keeps a blank body from being parsed; responseObject then
                // stays null, which the failure branch below checks for.
                if (!string.IsNullOrWhiteSpace(response.Content))
                {
                    responseObject = JObject.Parse(response.Content);
                }

                var result = response.IsSuccessful;
                if (result)
                {
                    // Every key is read from responseObject["data"]; a missing data object or key
                    // throws inside the initializer, which the catch reports as ConnectionError
                    // even though the HTTP call succeeded. Image is always null here.
                    userInfo = new User
                    {
                        Api_token = responseObject["data"]["api_token"].ToString(),
                        Uuid = responseObject["data"]["uuid"].ToString(),
                        FirstName = responseObject["data"]["firstName"].ToString(),
                        LastName = responseObject["data"]["lastName"].ToString(),
                        Gender = responseObject["data"]["gender"].ToString(),
                        Mobile = responseObject["data"]["mobile"].ToString(),
                        ReagentCode = responseObject["data"]["reagentCode"].ToString(),
                        Image = null,
                        Wallet = responseObject["data"]["wallet"].ToString(),
                        Status = responseObject["data"]["status"].ToString(),
                    };
                }
                else if (responseObject != null && !bool.Parse(responseObject["status"].ToString()))
                {
                    // Reached only for an unsuccessful response whose body parsed and whose
                    // top-level status reads as false; bool.Parse accepts the True/False text a
                    // JSON boolean produces, while any other text throws and goes to the catch.
                    responseMessage = responseObject["message"].ToString();
                }
                // Runs after the branches above, so for a no-response result ConnectionError
                // replaces whatever message was set; result is already false in that case.
                if (response.StatusCode == 0)
                {
                    responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }

        }

        /// <summary>
        /// Posts name, gender and referral code to /user/update with the caller's uuid and
        /// apiToken. On success the User is built from the response's user object, with Status
        /// taken from the top level. The names sent and the token passed in are then written over
        /// the object, so the returned user always carries the caller's apiToken.
        /// </summary>
        public bool SaveUserData(string firstName, string lastName, string refferalCode, string gender, string apiToken, string uuid, ref string responseMessage, ref User userInfo)
        {
            try
            {
                JObject responseObject = null;

                var client = new RestSharp.RestClient(baseUrl + "/user/update")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.POST);
                request.AddQueryParameter("uuid", uuid);
                request.AddQueryParameter("api_token", apiToken);
                request.AddQueryParameter("first_name", firstName);
                request.AddQueryParameter("last_name", lastName);
                request.AddQueryParameter("gender", gender);
                request.AddQueryParameter("reagent_code", refferalCode);
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("version", version);
                var response = client.Execute(request);
                response.ContentType = "application/json";
                // Uses IsNullOrEmpty, unlike the whitespace check in CheckVerificationCode; a
                // whitespace body still reaches JObject.Parse.
                if (!string.IsNullOrEmpty(response.Content))
                {
                    responseObject = JObject.Parse(response.Content);
                }

                var result = response.IsSuccessful;
                if (result)
                {
                    userInfo = new User
                    {
                        Uuid = responseObject["user"]["uuid"].ToString(),
                        FirstName = responseObject["user"]["firstName"].ToString(),
                        LastName = responseObject["user"]["lastName"].ToString(),
                        Gender = responseObject["user"]["gender"].ToString(),
                        Mobile = responseObject["user"]["mobile"].ToString(),
                        ReagentCode = responseObject["user"]["reagentCode"].ToString(),
                        Image = null,
                        Wallet = responseObject["user"]["wallet"].ToString(),
                        Status = responseObject["status"].ToString(),
                    };
                    // These assignments run after the initializer, so the first and last names the
                    // caller sent win over whatever the server echoed back; the Api_token comes
                    // only from the argument because the response mapping never reads a token.
                    userInfo.FirstName = firstName;
                    userInfo.LastName = lastName;
                    userInfo.Api_token = apiToken;
                }
                // Only the no-response case sets responseMessage; other unsuccessful statuses
                // return false and leave the message as passed in.
                if (response.StatusCode == 0)
                {
                    responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }
        }

        /// <summary>
        /// Hits the same /user/update endpoint as SaveUserData but always sends an empty
        /// reagent_code. It fills the database model Model.DbModels.User instead of ApiUser, taking
        /// ApiToken from the argument and marking IsLoggedIn true.
        /// </summary>
        public bool UpdateUserData(string firstName, string lastName, string refferalCode, string gender, string apiToken, string uuid, ref string responseMessage, ref Model.DbModels.User userInfo)
        {
            try
            {
                var client = new RestSharp.RestClient(baseUrl + "/user/update")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.POST);
                request.AddQueryParameter("uuid", uuid);
                request.AddQueryParameter("api_token", apiToken);
                request.AddQueryParameter("first_name", firstName);
                request.AddQueryParameter("last_name", lastName);
                request.AddQueryParameter("gender", gender);
                request.AddQueryParameter("reagent_code", "");
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("version", version);
                var response = client.Execute(request);
                response.ContentType = "application/json";
                // Parses without checking the content first; a null or empty body throws here, so
                // a no-response result normally ends in the catch with ConnectionError rather than
                // at the status-0 check below.
                var responseObject = JObject.Parse(response.Content);

                var result = response.IsSuccessful;
                if (result)
                {
                    // Names come from the server response here, not from the arguments as in
                    // SaveUserData; Status is the top-level status, Image is null and IsLoggedIn
                    // is set true on every successful call.
                    userInfo = new Model.DbModels.User
                    {
                        Uuid = responseObject["user"]["uuid"].ToString(),
                        ApiToken = apiToken,
                        FirstName = responseObject["user"]["firstName"].ToString(),
                        LastName = responseObject["user"]["lastName"].ToString(),
                        Gender = responseObject["user"]["gender"].ToString(),
                        Mobile = responseObject["user"]["mobile"].ToString(),
                        ReagentCode = responseObject["user"]["reagentCode"].ToString(),
                        Image = null,
                        Wallet = responseObject["user"]["wallet"].ToString(),
                        Status = responseObject["status"].ToString(),
                        IsLoggedIn = true
                    };
                }
                if (response.StatusCode == 0)
                {
                    responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                }
                return result;

            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }
        }

        /// <summary>
        /// Posts uuid and apiToken to /user/show and, on success, maps the nested data object into
        /// a User. Api_token is never set, and Image and Status are null, so a caller that needs
        /// the token must keep it from the sign-in result.
        /// </summary>
        public bool GetUserData(string uuid, string apiToken, ref string responseMessage, ref User userInfo)
        {
            try
            {
                JObject responseObject = null;

                var client = new RestSharp.RestClient(baseUrl + "/user/show")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.POST);
                request.AddQueryParameter("uuid", uuid);
                request.AddQueryParameter("api_token", apiToken);
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("version", version);
                var response = client.Execute(request);
                response.ContentType = "application/json";
                // A blank body leaves responseObject null; combined with a successful status, that
                // null is dereferenced below and the catch reports ConnectionError.
                if (!string.IsNullOrWhiteSpace(response.Content))
                {
                    responseObject = JObject.Parse(response.Content);
                }

                var result = response.IsSuccessful;
                if (result)
                {
                    userInfo = new User
                    {
                        Uuid = responseObject["data"]["uuid"].ToString(),
                        FirstName = responseObject["data"]["firstName"].ToString(),
                        LastName = responseObject["data"]["lastName"].ToString(),
                        Gender = responseObject["data"]["gender"].ToString(),
                        Mobile = responseObject["data"]["mobile"].ToString(),
                        ReagentCode = responseObject["data"]["reagentCode"].ToString(),
                        Image = null,
                        Wallet = responseObject["data"]["wallet"].ToString(),
                        Status = null
                    };

                }
                if (response.StatusCode == 0)
                {
                    responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }

        }

        #endregion

        #region Wallet

        /// <summary>
        /// Prepares a wallet top-up at /payment/prepare with the amount as price and type 2,
        /// returning the url and status the server sends back. OnlinePay uses the same endpoint
        /// with type 1 and a product id. transactionAmount is forwarded as the caller's string
        /// without any checks.
        /// </summary>
        public bool WalletCharge(string uuid, string apiToken, string transactionAmount, ref string responseMessage, ref Wallet_Charge_Response walletChargeResponse)
        {
            try
            {
                JObject responseObject = null;

                var client = new RestSharp.RestClient(baseUrl + "/payment/prepare")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.POST);
                request.AddQueryParameter("api_token", apiToken);
                request.AddQueryParameter("uuid", uuid);
                request.AddQueryParameter("price", transactionAmount);
                request.AddQueryParameter("type", "2");
                request.AddQueryParameter("version", version);
                request.AddQueryParameter("device_os", deviceOs);
                // The identifiers that this call does not use are still sent, as empty query
                // parameters, alongside order_uuid and code.
                request.AddQueryParameter("order_uuid", "");
                request.AddQueryParameter("code", "");

                request.AddQueryParameter("agent_uuid", "");
                request.AddQueryParameter("product_uuid", "");
                request.AddQueryParameter("webinar_uuid", "");

                var response = client.Execute(request);
                response.ContentType = "application/json";
                // A blank body leaves responseObject null; with a successful status the url lookup
                // then throws and the catch returns false.
                if (!string.IsNullOrWhiteSpace(response.Content))
                {
                    responseObject = JObject.Parse(response.Content);
                }

                var result = response.IsSuccessful;
                if (result)
                {
                    walletChargeResponse = new Wallet_Charge_Response
                    {
                        Url = responseObject["url"].ToString(),
                        Status = responseObject["status"].ToString(),
                    };
                }
                if (response.StatusCode == 0)
                {
                    responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }
        }

        /// <summary>
        /// Posts to /user/history-wallet for the first page and builds a Wallet_History list from
        /// the data array. Each entry gets a running 1-based Index, and its type is turned into a
        /// TransactionType through an integer parse.
        /// </summary>
        public bool GetWalletData(string uuid, string apiToken, ref string responseMessage, ref List<Wallet_History> walletHistory)
        {
            try
            {
                JObject responseObject = null;
                var client = new RestSharp.RestClient(baseUrl + "/user/history-wallet")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.POST);
                request.AddQueryParameter("api_token", apiToken);
                request.AddQueryParameter("uuid", uuid);
                request.AddQueryParameter("page", pageNo);
                request.AddQueryParameter("version", version);
                request.AddQueryParameter("device_os", deviceOs);
                var response = client.Execute(request);
                response.ContentType = "application/json";
                // Only null is screened out; an empty or whitespace body is handed to
                // JObject.Parse, and the resulting exception goes to the catch.
                if (response.Content != null)
                {
                    responseObject = JObject.Parse(response.Content);
                }

                var result = response.IsSuccessful;
                if (result)
                {
                    // Index counts positions in this response, starting at 1: the third item gets
                    // "3". Since only page 1 is fetched, the numbers restart with every call.
                    int i = 1;
                    List<Wallet_History> wh = new List<Wallet_History>();
                    foreach (var item in responseObject["data"])
                    {
                        Wallet_History data = new Wallet_History
                        {
                            Index = i.ToString(),
                            Amount = item["amount"].ToString(),
                            Type = (TransactionType)int.Parse(item["type"]?.ToString() ?? string.Empty),
                            Name_value = item["name_value"].ToString(),
                            Created_at = item["created_at"].ToString()
                        };
                        wh.Add(data);
                        i += 1;
                    }
                    // The caller's list is replaced only after every item has mapped; a failure
                    // part way through leaves the original list in place.
                    walletHistory = wh;
                }
                if (response.StatusCode == 0)
                {
                    responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                }
                return result;

            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }
        }

        #endregion

        #region Message

        /// <summary>
        /// Posts to baseUrl with no endpoint path and returns IsSuccessful. responseMessage is
        /// written only in the catch, so an unsuccessful status returns false with the message
        /// untouched.
        /// </summary>
        public bool SendMessage(string messageTitle, string messageContent, ref string responseMessage)
        {
            try
            {
                var client = new RestSharp.RestClient(baseUrl)
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.POST);
                request.AddQueryParameter("", messageTitle);

                request.AddQueryParameter("", messageContent);

                request.AddQueryParameter("uuid", "");
                request.AddQueryParameter("api_token", "");
                request.AddQueryParameter("type", "");
                request.AddQueryParameter("device_os", "");
                request.AddQueryParameter("version", "");
                request.AddQueryParameter("page", pageNo);
                var response = client.Execute(request);
                response.ContentType = "application/json";
                // The parsed object is never read; the parse only makes a body that is not a JSON
                // object raise an exception into the catch.
                var responseObject = JObject.Parse(response.Content);

                return response.IsSuccessful;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }
        }

        /// <summary>
        /// Posts to /messageTitle/list with type 0 for the first page and maps each data item into
        /// a Message. This method has no separate status-0 check.
        /// </summary>
        public bool GetUserMessages(string uuid, string apiToken, ref string responseMessage, ref List<Message> messageList)
        {
            try
            {
                var client = new RestSharp.RestClient(baseUrl + "/messageTitle/list")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.POST);
                request.AddQueryParameter("uuid", uuid);
                request.AddQueryParameter("api_token", apiToken);
                request.AddQueryParameter("type", "0");
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("version", version);
                request.AddQueryParameter("page", pageNo);
                var response = client.Execute(request);
                response.ContentType = "application/json";
                // Parsing happens before the success check, so an empty body from a failed
                // connection throws here and reaches the caller as ConnectionError through the
                // catch.
                var responseObject = JObject.Parse(response.Content);

                var result = response.IsSuccessful;
                if (result)
                {
                    List<Message> ml = new List<Message>();
                    // A data key that is missing indexes to null, and the foreach over it throws;
                    // a missing key inside an item throws at its ToString. Both make the call
                    // return false with messageList unchanged.
                    foreach (var item in responseObject["data"])
                    {
                        Message data = new Message
                        {
                            Uuid = item["uuid"].ToString(),
                            Title = item["title"].ToString(),
                            Summary = item["summary"].ToString(),
                            Description = item["description"].ToString(),
                            Status = item["status"].ToString(),
                            Date = item["date"].ToString(),
                            Message_count = item["message_count"].ToString()
                        };
                        ml.Add(data);
                    }
                    messageList = ml;
                }
                // messageList is replaced only on success; an unsuccessful HTTP status returns false.
                return result;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }
        }

        /// <summary>
        /// Sends the same parameters as GetUserMessages, but to baseUrl with no endpoint path, and
        /// maps the data array into a list that stays local to the method; the only output the
        /// caller gets is the return value and, on exceptions, responseMessage.
        /// </summary>
        public bool GetMessageAndResponseAll(string uuid, string apiToken, ref string responseMessage)
        {
            try
            {
                var client = new RestSharp.RestClient(baseUrl)
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.POST);
                request.AddQueryParameter("uuid", uuid);
                request.AddQueryParameter("api_token", apiToken);
                request.AddQueryParameter("type", "0");
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("version", version);
                request.AddQueryParameter("page", pageNo);
                var response = client.Execute(request);
                response.ContentType = "application/json";
                var responseObject = JObject.Parse(response.Content);

                var result = response.IsSuccessful;
                if (result)
                {
                    List<Message> ml = new List<Message>();
                    foreach (var item in responseObject["data"])
                    {
                        Message data = new Message
                        {
                            Uuid = item["uuid"].ToString(),
                            Title = item["title"].ToString(),
                            Summary = item["summary"].ToString(),
                            Description = item["description"].ToString(),
                            Status = item["status"].ToString(),
                            Date = item["date"].ToString(),
                            Message_count = item["message_count"].ToString()
                        };
                        ml.Add(data);
                    }
                }
                // The assignment yields true, so every run that gets this far returns true whether
                // or not IsSuccessful was true; a false result comes only from an exception.
                return result = true;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }
        }

        #endregion

        #region Courses,Classes,Bookmark

        /// <summary>
        /// Posts to /product/list/training for one product. On success it fills two outputs:
        /// courseParents from the parents array and courseList from the data array. Every listed
        /// key must be present, since each ToString runs on an indexer result.
        /// </summary>
        public bool GetCourseCategoryAll(string uuid, string apiToken, string productId, ref string responseMessage, ref List<CourseParent> courseParents, ref List<CourseCategory> courseList)
        {
            try
            {
                JObject responseObject = null;

                var client = new RestSharp.RestClient(baseUrl + "/product/list/training")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.POST);
                request.AddQueryParameter("uuid", uuid);
                request.AddQueryParameter("api_token", apiToken);
                request.AddQueryParameter("product_uuid", productId);
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("version", version);
                request.AddQueryParameter("page", pageNo);
                var response = client.Execute(request);
                response.ContentType = "application/json";
                // A blank body leaves responseObject null; a successful status then fails at the
                // first array lookup and the catch returns false.
                if (!string.IsNullOrWhiteSpace(response.Content))
                {
                    responseObject = JObject.Parse(response.Content);
                }

                var result = response.IsSuccessful;
                if (result)
                {
                    List<CourseParent> cp = new List<CourseParent>();
                    foreach (var item in responseObject["parents"])
                    {
                        CourseParent data = new CourseParent
                        {
                            Uuid = item["uuid"].ToString(),
                            Title = item["title"].ToString(),
                            Image = item["image"].ToString()
                        };
                        cp.Add(data);
                    }
                    // courseParents is assigned before the data array is read, so if a data item
                    // later throws, the caller has new parents but its old courseList and a false
                    // result.
                    courseParents = cp;

                    List<CourseCategory> cc = new List<CourseCategory>();
                    foreach (var item in responseObject["data"])
                    {
                        CourseCategory data = new CourseCategory
                        {
                            Uuid = item["uuid"].ToString(),
                            Parent_uuid = item["parent_uuid"].ToString(),
                            Parent_title = item["parent_title"].ToString(),
                            Title = item["title"].ToString(),
                            Summary = item["summery"].ToString(),
                            Image = item["image"].ToString(),
                            File = item["file"].ToString(),
                            Price = item["price"].ToString(),
                            Learning_status = item["learning_status"].ToString(),
                            Type = item["type"].ToString(),
                            Sort = item["sort"].ToString(),
                            Bookmark = item["bookmark"].ToString(),
                            Count_children = item["count_children"].ToString(),
                            Tags = null,
                        };
                        cc.Add(data);
                    }
                    courseList = cc;
                }
                // On a no-response result IsSuccessful is false and the body is usually empty, so
                // neither list is touched and only this message is set.
                if (response.StatusCode == 0)
                {
                    responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }
        }

        /// <summary>
        /// Posts to /product/user-product for the first page of the user's own items. On success
        /// courseParents is always replaced with an empty list and courseList is filled from the
        /// data array. Summary copies title and Learning_status is null.
        /// </summary>
        public bool GetUserCourse(string uuid, string apiToken, ref string responseMessage, ref List<CourseParent> courseParents, ref List<CourseCategory> courseList)
        {
            try
            {
                JObject responseObject = null;

                var client = new RestSharp.RestClient(baseUrl + "/product/user-product")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.POST);
                request.AddQueryParameter("uuid", uuid);
                request.AddQueryParameter("api_token", apiToken);
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("version", version);
                request.AddQueryParameter("page", pageNo);
                var response = client.Execute(request);
                response.ContentType = "application/json";
                if (!string.IsNullOrWhiteSpace(response.Content))
                {
                    responseObject = JObject.Parse(response.Content);
                }

                var result = response.IsSuccessful;
                if (result)
                {
                    List<CourseParent> cp = new List<CourseParent>();
                    // Assigned before the loop, so even a failure while mapping items leaves the
                    // caller holding this empty parents list.
                    courseParents = cp;

                    List<CourseCategory> cc = new List<CourseCategory>();
                    foreach (var item in responseObject["data"])
                    {
                        CourseCategory data = new CourseCategory
                        {
                            Uuid = item["uuid"].ToString(),
                            Parent_uuid = item["parent_uuid"].ToString(),
                            Parent_title = item["parent_title"].ToString(),
                            Title = item["title"].ToString(),
                            Summary = item["title"].ToString(),
                            Image = item["image"].ToString(),
                            File = item["file"].ToString(),
                            Price = item["price"].ToString(),
                            Learning_status = null,
                            Type = item["type"].ToString(),
                            Sort = item["sort"].ToString(),
                            Bookmark = item["bookmark"].ToString(),
                            Count_children = item["count_children"].ToString(),
                            Tags = null,
                        };
                        cc.Add(data);
                    }
                    courseList = cc;
                }
                if (response.StatusCode == 0)
                {
                    responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }
        }

        /// <summary>
        /// Posts to /product/single using the fileType field as file_type and maps data.list into
        /// CourseClass entries. Each entry also gets the parent's description from
        /// data.information. The field value is used, so it differs from GetSingleCourse, which
        /// overrides file_type locally.
        /// </summary>
        public bool GetCourseClassesAll(string uuid, string apiToken, string productId,
            ref string responseMessage, ref List<CourseClass> classList)
        {
            try
            {
                var client = new RestSharp.RestClient(baseUrl + "/product/single")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.POST);
                request.AddQueryParameter("uuid", uuid);
                request.AddQueryParameter("api_token", apiToken);
                request.AddQueryParameter("product_uuid", productId);
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("version", version);
                request.AddQueryParameter("page", pageNo);
                request.AddQueryParameter("file_type", fileType);
                request.AddQueryParameter("learning_status", learningStatus);
                var response = client.Execute(request);
                response.ContentType = "application/json";
                // Parsed before the success check; an empty body from a failed call throws here,
                // so the status-0 check below is normally reached only when a body exists.
                var responseObject = JObject.Parse(response.Content);

                var result = response.IsSuccessful;
                if (result)
                {
                    List<CourseClass> cl = new List<CourseClass>();
                    foreach (var item in responseObject["data"]["list"])
                    {
                        CourseClass data = new CourseClass
                        {
                            Uuid = item["uuid"].ToString(),
                            ParentUuid = item["parent_uuid"].ToString(),
                            ParentTitle = item["parent_title"].ToString(),
                            Title = item["title"].ToString(),
                            Image = item["image"].ToString(),
                            File = item["file"].ToString(),
                            Price = item["price"].ToString(),
                            Learning_status = item["learning_status"].ToString(),
                            Introduce_count = item["introduce_count"].ToString(),
                            Introduce_status = item["introduce_status"].ToString(),
                            Type = item["type"].ToString(),
                            Sort = item["sort"].ToString(),
                            Bookmark = item["bookmark"].ToString(),
                            Count_children = item["count_children"].ToString(),
                            Progress_percent = item["progress_percent"].ToString(),
                            Tags = null,
                        };
                        // Read inside the loop, so every class gets the same parent description.
                        // An empty list never touches information, while a missing information
                        // object makes the first item throw and the whole call return false.
                        data.ParentDescription = responseObject["data"]["information"]["description"].ToString();
                        cl.Add(data);
                    }
                    classList = cl;
                }
                if (response.StatusCode == 0)
                {
                    responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }
        }

        /// <summary>
        /// Calls /product/single with file_type -1. On success it always fills classInformation,
        /// then lets the type of the first list item choose the output: "4" fills courseFiles, "3"
        /// fills classList, and any other type fills neither yet still returns true. An empty list
        /// returns false with FilesNotUploaded.
        /// </summary>
        public bool GetSingleCourse(string uuid, string apiToken, string productId, ref ClassInformation classInformation,
            ref string responseMessage, ref List<CourseFile> courseFiles, ref List<CourseClass> classList)
        {
            try
            {

                var client = new RestSharp.RestClient(baseUrl + "/product/single")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.POST);
                // This local hides the fileType field, so this request always sends -1 regardless
                // of the field.
                var fileType = "-1";
                request.AddQueryParameter("uuid", uuid);
                request.AddQueryParameter("api_token", apiToken);
                request.AddQueryParameter("product_uuid", productId);
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("version", version);
                request.AddQueryParameter("page", pageNo);
                request.AddQueryParameter("file_type", fileType);
                request.AddQueryParameter("learning_status", learningStatus);
                var response = client.Execute(request);
                response.ContentType = "application/json";
                // Parsed before the success check; an empty or non-JSON body throws here and the
                // catch returns false.
                var responseObject = JObject.Parse(response.Content);

                var result = response.IsSuccessful;
                if (result)
                {
                    List<CourseFile> files = new List<CourseFile>();

                    // Assigned before the empty-list check, so a caller that gets false with
                    // FilesNotUploaded still receives the course information.
                    classInformation = new ClassInformation
                    {
                        Uuid = responseObject["data"]["information"]["uuid"].ToString(),
                        Title = responseObject["data"]["information"]["title"].ToString(),
                        Description =
                            responseObject["data"]["information"]["description"].ToString(),
                        Price = responseObject["data"]["information"]["price"].ToString(),
                        Image = responseObject["data"]["information"]["image"].ToString(),
                        Introduce_count =
                            responseObject["data"]["information"]["introduce_count"].ToString(),
                        Introduce_status =
                            responseObject["data"]["information"]["introduce_status"].ToString(),
                        Remember_status =
                            responseObject["data"]["information"]["remember_status"].ToString(),
                        Continuous =
                            responseObject["data"]["information"]["continuous"].ToString(),
                        UserAccessCount =
                            responseObject["data"]["information"]["userAccessCount"].ToString(),
                        Bookmark = responseObject["data"]["information"]["bookmark"].ToString(),
                        Progress_percent =
                            responseObject["data"]["information"]["progress_percent"].ToString(),
                        Slider = responseObject["data"]["information"]["slider"]?.ToObject<List<Slider>>()
                    };

                    // Count enumerates the children of the list token; zero items returns false
                    // right away, so the status-0 check below is skipped on this path.
                    if (responseObject["data"]["list"].Count() == 0)
                    {
                        responseMessage = MessageReturn.GetInstance().ReturnMessageById("FilesNotUploaded");
                        return false;
                    }

                    // Only the first item's type is inspected, and every item is then mapped the
                    // same way: a list whose first item is "4" and second is "3" turns both into
                    // CourseFile entries.
                    if (responseObject["data"]["list"][0]["type"].ToString() == "4")
                    {
                        foreach (var item in responseObject["data"]["list"])
                        {
                            CourseFile file = new CourseFile
                            {
                                Uuid = item["uuid"]?.ToString(),
                                Title = item["title"]?.ToString(),
                                Bookmark = item["bookmark"]?.ToString(),
                                Downloadable = item["file"]?["downloadable"].ToString(),
                                Hls_path = item["file"]?["hls_path"].ToString(),
                                Online_path = item["file"]?["online_path"].ToString(),
                                Path = item["file"]?["path"].ToString(),
                                Size = item["file"]?["size"].ToString(),
                                Time = item["file"]?["time"].ToString(),
                                Type = item["file"]?["type"].ToString(),
                                Watermarkabel = item["file"]?["watermarkable"].ToString(),
                                Coverpath = item["image"]?.ToString(),
                            };
                            files.Add(file);
                        }
                        courseFiles = files;
                    }
                    else if (responseObject["data"]["list"][0]["type"].ToString() == "3")
                    {
                        List<CourseClass> cl = new List<CourseClass>();
                        foreach (var item in responseObject["data"]["list"])
                        {
                            CourseClass data = new CourseClass
                            {
                                Uuid = item["uuid"].ToString(),
                                ParentUuid = item["parent_uuid"].ToString(),
                                ParentTitle = item["parent_title"].ToString(),
                                Title = item["title"].ToString(),
                                Image = item["image"].ToString(),
                                File = item["file"].ToString(),
                                Price = item["price"].ToString(),
                                Learning_status = item["learning_status"].ToString(),
                                Introduce_count = item["introduce_count"].ToString(),
                                Introduce_status = item["introduce_status"].ToString(),
                                Type = item["type"].ToString(),
                                Sort = item["sort"].ToString(),
                                Bookmark = item["bookmark"].ToString(),
                                Count_children = item["count_children"].ToString(),
                                Progress_percent = item["progress_percent"].ToString(),
                                Tags = null,
                            };
                            cl.Add(data);
                        }
                        classList = cl;
                    }
                }
                if (response.StatusCode == 0)
                {
                    responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }
        }

        #endregion

        #region Payment

        /// <summary>
        /// Posts to /wallet/buy with the product id and discount code; the response body is never
        /// read. walletPayResponse is built on both outcomes, with Statue holding the bool text
        /// True or False and Message picked from two fixed texts by the same result.
        /// </summary>
        public bool WalletPay(string uuid, string apiToken, string productId, string disCountCode, ref string responseMessage, ref Wallet_Pay_response walletPayResponse)
        {
            try
            {

                var client = new RestSharp.RestClient(baseUrl + "/wallet/buy")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.POST);
                request.AddQueryParameter("uuid", uuid);
                request.AddQueryParameter("api_token", apiToken);
                request.AddQueryParameter("product_uuid", productId);
                request.AddQueryParameter("code", disCountCode);
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("version", version);
                var response = client.Execute(request);
                response.ContentType = "application/json";

                // No status-0 check follows, so a no-response result returns false with
                // responseMessage unchanged and the failure text in walletPayResponse.
                var result = response.IsSuccessful;
                walletPayResponse = new Wallet_Pay_response
                {
                    Statue = result.ToString(),
                    Message = result == true ? "پرداخت با موفقیت انجام شد" : "پرداخت انجام نشد"
                };
                return result;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }
        }
        
        /// <summary>
        /// Prepares an online payment at /payment/prepare with type 1, the amount, product id and
        /// discount code, returning the server's url and status on success. A blank body leaves
        /// responseObject null, and a successful status then fails at the url lookup and returns
        /// false from the catch.
        /// </summary>
        public bool OnlinePay(string uuid, string apiToken, string transactionAmount, string productId, string disCountCode, ref string responseMessage, ref OnlinePayResponse onlinePaymentResponse)
        {
            try
            {
                JObject responseObject = null;
                var client = new RestSharp.RestClient(baseUrl + "/payment/prepare")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };
                var request = new RestSharp.RestRequest("", Method.POST);
                request.AddQueryParameter("api_token", apiToken);
                request.AddQueryParameter("uuid", uuid);
                request.AddQueryParameter("price", transactionAmount);
                request.AddQueryParameter("product_uuid", productId);
                request.AddQueryParameter("type", "1");
                request.AddQueryParameter("code", disCountCode);
                request.AddQueryParameter("version", version);
                request.AddQueryParameter("device_os", deviceOs);
                var response = client.Execute(request);
                response.ContentType = "application/json";

                if (!string.IsNullOrWhiteSpace(response.Content))
                {
                    responseObject = JObject.Parse(response.Content);
                }
                var result = response.IsSuccessful;

                if (result)
                {
                    onlinePaymentResponse = new OnlinePayResponse
                    {
                        Url = responseObject["url"].ToString(),
                        Status = responseObject["status"].ToString()
                    };
                }

                if (response.StatusCode == 0)
                {
                    responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }
        }

        #endregion

        #region Discount

        /// <summary>
        /// Posts the code to /discount/apply; unlike most calls, it sends no version parameter. On
        /// an HTTP success the result is the status the server put in the body, not IsSuccessful,
        /// and responseMessage takes the server's message: a 200 reply whose status is false
        /// returns false with applyDiscountResponse still filled.
        /// </summary>
        public bool ApplyDiscount(string uuid, string apiToken, string productId, string discountCode, ref string responseMessage, ref ApplyDiscountResponse applyDiscountResponse)
        {
            try
            {

                var client = new RestSharp.RestClient(baseUrl + "/discount/apply")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.POST);
                request.AddQueryParameter("uuid", uuid);
                request.AddQueryParameter("api_token", apiToken);
                request.AddQueryParameter("product_uuid", productId);
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("code", discountCode);
                var response = client.Execute(request);
                response.ContentType = "application/json";
                // Parsed before the success check; an empty body on failure throws here, so
                // failures without a body end as ConnectionError through the catch.
                var responseObject = JObject.Parse(response.Content);

                var result = response.IsSuccessful;
                if (result)
                {
                    // Every string key uses a null-conditional and becomes null when missing, but
                    // a missing status reaches bool.Parse as null, which throws and sends the call
                    // to the catch.
                    ApplyDiscountResponse data = new ApplyDiscountResponse
                    {
                        Type = responseObject["type_discount"]?.ToString(),
                        Message = responseObject["message"]?.ToString(),
                        PriceNew = responseObject["price_new"]?.ToString(),
                        PriceOld = responseObject["price_old"]?.ToString(),
                        Status = bool.Parse(responseObject["status"]?.ToString()),
                        SumDiscount = responseObject["sumDiscount"]?.ToString(),
                        Total = responseObject["total"]?.ToString()
                    };
                    applyDiscountResponse = data;
                    responseMessage = data.Message;

                    // This return skips the status-0 check below, which can only matter on the
                    // unsuccessful path anyway.
                    return data.Status;
                }

                if (response.StatusCode == 0)
                {
                    responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                responseMessage = MessageReturn.GetInstance().ReturnMessageById("ConnectionError");
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Fetches the special-offer slides with GET, passing the version field under the name
        /// code, and maps each data item into a SpecialOfferDetail. There is no message output:
        /// every failure returns false and leaves the caller's list as it was.
        /// </summary>
        public bool GetSpecialOffer(ref List<SpecialOfferDetail> specialOfferDetailList)
        {
            try
            {
                var client = new RestSharp.RestClient(baseUrl + "/firstpage/slide/special-offer")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.GET);
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("code", version);
                var response = client.Execute(request);
                response.ContentType = "application/json";
                // Parsed before the success check, so an empty body from a failed call throws here
                // and is logged by the catch.
                var responseObject = JObject.Parse(response.Content);

                if (!response.IsSuccessful) return false;
                // A missing data key gives null, the foreach below then throws, and the catch
                // returns false.
                var apiResult = responseObject["data"]?.ToArray();

                var specialOfferDetailInfoList = new List<SpecialOfferDetail>();

                foreach (var detail in apiResult)
                {
                    // Every lookup is null-conditional, so missing keys, file objects or color
                    // objects give null properties instead of exceptions. The nested file and
                    // color objects are flattened into top-level properties.
                    var specialOfferDetail = new SpecialOfferDetail
                    {
                        Uuid = detail["uuid"]?.ToString(),
                        Title = detail["title"]?.ToString(),
                        Description = detail["description"]?.ToString(),
                        Sort = detail["sort"]?.ToString(),
                        CoverPath = detail["cover"]?.ToString(),

                        FilePath = detail["file"]?["path"]?.ToString(),
                        OnlinePath = detail["file"]?["online_path"]?.ToString(),
                        HlsPath = detail["file"]?["hls_path"]?.ToString(),
                        FileSize = detail["file"]?["size"]?.ToString(),
                        FileTime = detail["file"]?["time"]?.ToString(),
                        FileType = detail["file"]?["type"]?.ToString(),
                        FileCover = detail["file"]?["cover"]?.ToString(),
                        Downloadable = detail["file"]?["downloadable"]?.ToString(),
                        Watermarkabel = detail["file"]?["watermarkable"]?.ToString(),

                        ActionType = detail["action_type"]?.ToString(),
                        ActionUuid = detail["action_uuid"]?.ToString(),
                        Target = detail["target"]?.ToString(),

                        BackGroundColor = detail["color"]?["bg"]?.ToString(),
                        BorderColor = detail["color"]?["border"]?.ToString(),
                        TextColor = detail["color"]?["text"]?.ToString()
                    };
                    specialOfferDetailInfoList.Add(specialOfferDetail);
                }

                // The caller's list is replaced only after all items are mapped, and true is
                // returned even when the data array is empty.
                specialOfferDetailList = specialOfferDetailInfoList;
                return true;
            }
            catch (Exception e)
            {
                Logger.GetInstance().WriteExceptionLog(e);
                return false;
            }
        }

        /// <summary>
        /// Fetches banner slides with GET and code 7, then lets Json.NET deserialize each data item
        /// straight into a Slider. If parsing fails, sliders keeps the caller's list; if the status
        /// is unsuccessful, sliders has already been replaced with an empty list before false is
        /// returned.
        /// </summary>
        public bool GetBannerList(ref List<Slider> sliders)
        {
            try
            {
                var client = new RestSharp.RestClient(baseUrl + "/firstpage/slide/banner")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.GET);
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("code", "7");
                var response = client.Execute(request);
                response.ContentType = "application/json";
                var responseObject = JObject.Parse(response.Content);
                // The reset comes after parsing but before the success check, which is why an HTTP
                // failure with a JSON body hands back an empty list rather than the caller's old
                // one.
                sliders = new List<Slider>();

                if (!response.IsSuccessful) return false;

                // A missing data key makes Select throw on the null source; the catch then returns
                // false with sliders already emptied.
                sliders.AddRange(responseObject["data"].Select(item => item.ToObject<Slider>()));
                return true;
            }
            catch (Exception e)
            {
                Logger.GetInstance().WriteExceptionLog(e);
                return false;
            }
        }
        /// <summary>
        /// Same flow as GetBannerList, including the empty-list reset before the success check, but
        /// for the /firstpage/slide/slider endpoint.
        /// </summary>
        public bool GetSliderList(ref List<Slider> sliders)
        {
            try
            {
                var client = new RestSharp.RestClient(baseUrl + "/firstpage/slide/slider")
                {
                    Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(apiUser, apiPassword)
                };

                var request = new RestSharp.RestRequest("", Method.GET);
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("code", "7");
                var response = client.Execute(request);
                response.ContentType = "application/json";
                var responseObject = JObject.Parse(response.Content);
                sliders = new List<Slider>();

                if (!response.IsSuccessful) return false;

                // Each item is deserialized as a whole by Json.NET, so the mapping from keys to
                // properties is whatever Slider's own definition gives, not a key-by-key copy as
                // in GetSpecialOffer.
                sliders.AddRange(responseObject["data"].Select(item => item.ToObject<Slider>()));
                return true;
            }
            catch (Exception e)
            {
                Logger.GetInstance().WriteExceptionLog(e);
                return false;
            }
        }
    }
}
