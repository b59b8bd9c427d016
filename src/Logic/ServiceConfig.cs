/*
 * Wraps the app's REST calls behind a lazily created shared instance. Its fields are read once
 * from ResourceReader when that instance is built: API and config URLs, API and push tokens, and a
 * device id. Each public method builds a new RestSharp client and request, runs it synchronously,
 * and reports success as a bool. Exceptions are logged through Logger and become false.
 * ApplicationInitialize registers the device with the config endpoint, SendPushToken reports the
 * stored push token, and ApplicationDetails and GetAboutUsDetail fill a caller's object through a
 * ref parameter.
 */
using Newtonsoft.Json.Linq;
using System;
using RestSharp;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;
using RestSharp.Authenticators;

namespace CaldaTec.Logic
{
    public sealed class ServiceConfig
    {
        private static ServiceConfig _instance;
        /// <summary>
        /// Both baseUrl and apiUri come from GetApiUrl. GetAboutUsDetail builds its address from
        /// apiUri, and the other endpoints use baseUrl.
        /// </summary>
        private string baseUrl = ResourceReader.GetInstance().GetApiUrl();

        private string apiToken = ResourceReader.GetInstance().GetApiToken();

        private string configUrl = ResourceReader.GetInstance().GetConfigUrl();

        private string pushToken = ResourceReader.GetInstance().GetPushToken();

        /// <summary>
        /// The device id is sent as uuid and device_id by several requests below.
        /// </summary>
        private string macAddress = ResourceReader.GetInstance().GetDeviceId();

        private string apiUri = ResourceReader.GetInstance().GetApiUrl();

        /// <summary>
        /// deviceOs and version are fixed values, sent as query parameters by every request except
        /// about-us.
        /// </summary>
        private string deviceOs = "3";

        private string version = "1";

        private string apiUser = null; //اگر بک اند اجازه دسترسی داده شد، مقدار نام کاربری اینجا قرار بگیرد

        private string apiPassword = null; //اگر بک اند اجازه دسترسی داده شد، مقدار کلمه عبور اینجا قرار بگیرد
        private ServiceConfig()
        {
        }

        public static ServiceConfig GetInstance()
        {
            if (_instance == null)
                _instance = new ServiceConfig();
            return _instance;
        }

        /// <summary>
        /// Returns true only when the HTTP status is successful. Every lookup is null-conditional,
        /// so a missing key leaves that field null instead of throwing. On failure, contactUsDetail
        /// keeps its previous value. A body that is not a JSON object throws, which is logged and
        /// returns false.
        /// </summary>
        public bool GetAboutUsDetail(ref ContactUsDetail contactUsDetail)
        {
            try
            {
                // Unlike the other calls, this one sets no authenticator and sends no device
                // parameters.
                var client = new RestClient($"{apiUri}/about-us");
                var request = new RestRequest();
                IRestResponse response = client.Execute(request);

                if (response.IsSuccessful)
                {
                    var serviceData = JObject.Parse(response.Content);
                    contactUsDetail = new ContactUsDetail
                    {
                        AboutUs = serviceData["about-us"]?["communication"]?["about_us"]?.ToString(),
                        Address = serviceData["about-us"]?["communication"]?["address"]?.ToString(),
                        Aparat = serviceData["about-us"]?["social_networks"]?["aparat"]?.ToString(),
                        Facebook = serviceData["about-us"]?["social_networks"]?["facebook"]?.ToString(),
                        Instagram = serviceData["about-us"]?["social_networks"]?["instagram"]?.ToString(),
                        Phone = serviceData["about-us"]?["communication"]?["phone"]?.ToString(),
                        Telegram = serviceData["about-us"]?["social_networks"]?["telegram"]?.ToString(),
                        TelegramChannel = serviceData["about-us"]?["social_networks"]?["telegram_channel"]?.ToString(),
                        Twitter = serviceData["about-us"]?["social_networks"]?["twitter"]?.ToString(),
                        Youtube = serviceData["about-us"]?["social_networks"]?["youtube"]?.ToString(),
                        Email = serviceData["about-us"]?["communication"]?["email"]?.ToString()
                    };
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                Logger.GetInstance().WriteExceptionLog(e);
                return false;
            }
        }

        /// <summary>
        /// Sends a GET to configUrl with the device id, version and device OS. The body is never
        /// read; only the success status is returned.
        /// </summary>
        public bool ApplicationInitialize()
        {
            try
            {
                var client = new RestClient(configUrl)
                {
                    Authenticator = new HttpBasicAuthenticator(apiUser, apiPassword)
                };
                var request = new RestRequest("", Method.GET, DataFormat.Json);
                request.AddQueryParameter("uuid", macAddress);
                request.AddQueryParameter("version", version);
                request.AddQueryParameter("device_os", deviceOs);
                IRestResponse response = client.Execute(request);
                // ContentType is set on the response only after it has been received, so it
                // changes only the local response object and not the request.
                response.ContentType = "application/json";
                return response.IsSuccessful;
            }
            catch (Exception e)
            {
                Logger.GetInstance().WriteExceptionLog(e);
                return false;
            }
        }

        /// <summary>
        /// The uuid, apiToken and pushToken parameters hide the fields of the same names, so the
        /// caller's values are the ones sent. device_id still comes from the stored device id.
        /// </summary>
        public bool ApplicationDetails(string uuid, string apiToken, string pushToken, ref ApplicationDetails applicationDetails)
        {
            try
            {
                var client = new RestClient(baseUrl + "/firstpage")
                {
                    Authenticator = new HttpBasicAuthenticator(apiUser, apiPassword)
                };
                var request = new RestRequest("", Method.GET, DataFormat.Json);
                request.AddQueryParameter("uuid", uuid);
                request.AddQueryParameter("api_token", apiToken);
                request.AddQueryParameter("push_token", pushToken);
                request.AddQueryParameter("device_id", macAddress);
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("version", version);

                IRestResponse response = client.Execute(request);
                response.ContentType = "application/json";

                // The body is parsed before success is checked. An error response whose body is
                // not a JSON object therefore throws here and returns false through the catch.
                var responseData = JObject.Parse(response.Content);
                var flag = response.IsSuccessful;
                if (flag)
                {
                    // These lookups do not use null-conditionals. Any missing key throws, the
                    // catch returns false, and applicationDetails keeps its previous value.
                    applicationDetails = new ApplicationDetails
                    {
                        ServerUrl = responseData["settings"]["general"]["server_url"].ToString(),
                        FileUrl = responseData["settings"]["general"]["file_url"].ToString(),
                        DiscountPercentOfBuyWithReagentCode = responseData["settings"]["general"]["discountPercentOfBuyWithReagentCode"].ToString(),
                        ChargeWalletReagentCode = responseData["settings"]["general"]["chargeWalletReagentCode"].ToString(),
                        RaychatLink = responseData["settings"]["general"]["raychat_link"].ToString(),
                        CalculateBuyProductPercent = responseData["settings"]["general"]["calculateBuyProductPercent"].ToString(),
                        WalletChargeMinimum = responseData["settings"]["general"]["walletChargeMinimum"].ToString(),
                        WalletChargeMaximum = responseData["settings"]["general"]["walletChargeMaximum"].ToString(),
                        ActiveCodeDuration = responseData["settings"]["general"]["active_code_duration"].ToString(),
                        GiftPercentOfBuyWithReagentCode = responseData["settings"]["general"]["giftPercentOfBuyWithReagentCode"].ToString(),
                        GiftForRegisterUser = responseData["settings"]["general"]["giftForRegisterUser"].ToString(),
                        WatermarkSize = responseData["settings"]["general"]["watermark_size"].ToString(),
                        WatermarkColor = responseData["settings"]["general"]["watermark_color"].ToString(),
                        WatermarkPosition = responseData["settings"]["general"]["watermark_position"].ToString()
                    };
                }
                return flag;
            }
            catch (Exception e)
            {
                Logger.GetInstance().WriteExceptionLog(e);
                return false;
            }
        }
        /// <summary>
        /// Unlike ApplicationDetails, this uses only the stored fields. It sends the device id as
        /// both uuid and device_id, together with the API and push tokens read at construction.
        /// </summary>
        public bool SendPushToken()
        {
            try
            {
                var client = new RestClient(baseUrl + "/user/push_token")
                {
                    Authenticator = new HttpBasicAuthenticator(apiUser, apiPassword)
                };
                var request = new RestRequest("", Method.GET, DataFormat.Json);
                request.AddQueryParameter("uuid", macAddress);
                request.AddQueryParameter("api_token", apiToken);
                request.AddQueryParameter("push_token", pushToken);
                request.AddQueryParameter("device_id", macAddress);
                request.AddQueryParameter("device_os", deviceOs);
                request.AddQueryParameter("version", version);

                IRestResponse response = client.Execute(request);
                response.ContentType = "application/json";
                return response.IsSuccessful;
            }
            catch (Exception e)
            {
                Logger.GetInstance().WriteExceptionLog(e);
                return false;
            }
        }
    }
}
