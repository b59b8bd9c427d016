using System;
using System.Configuration;
using CaldaTec.ApiStub;
using CaldaTec.Logic;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CaldaTec.Tests
{
    /// <summary>
    /// Starts the API stand-in once, on the address the tests' configuration gives, and sets the
    /// keys as DecryptConfiguration would, before the program's classes first use them.
    /// </summary>
    public static class Api
    {
        private static readonly Lazy<Platform> Started = new Lazy<Platform>(() =>
        {
            var app = ApiStubServer.Create(new[] { "--urls", ConfigurationManager.AppSettings["BaseUrl"] });
            app.StartAsync().GetAwaiter().GetResult();
            ResourceReader.GetInstance().SetUrlKey(app.Configuration["UrlKey"]);
            ResourceReader.GetInstance().SetFileKey(app.Configuration["FileKey"]);
            return app.Services.GetRequiredService<Platform>();
        });

        public static Platform Platform => Started.Value;

        private static int _lastNumber = 100000;

        /// <summary>A new mobile number, so that each test's account and code limits are its own.</summary>
        public static string NewMobile() => "0912" + _lastNumber++.ToString("0000000");

        /// <summary>The sign-in windows' calls: a code is sent, read from the SMS stand-in, and verified.</summary>
        public static ApiUser SignIn(string mobile = null)
        {
            var platform = Platform;
            mobile = mobile ?? NewMobile();
            var message = "";
            var sent = new UserSendVerficationResponse();
            var user = new ApiUser();
            Assert.True(BusinessLogic.GetInstance().SendVerificationCode(mobile, "98", ref message, ref sent), message);
            Assert.True(BusinessLogic.GetInstance().CheckVerificationCode(platform.SentCodes["98" + mobile.TrimStart('0')], mobile, "98", ref message, ref user));
            return user;
        }
    }
}
