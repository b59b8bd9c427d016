using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using CaldaTec.ApiStub;
using CaldaTec.Enum;
using CaldaTec.Logic;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;
using Xunit;

namespace CaldaTec.Tests
{
    /// <summary>
    /// Sign-in, the profile and the wallet through BusinessLogic and ServiceConfig, against the API
    /// stand-in.
    /// </summary>
    public class AccountTests
    {
        private readonly Platform _platform = Api.Platform;

        [Fact]
        public void SignInRefusesAWrongCodeWithTheServersMessageAndTakesTheRightOne()
        {
            var mobile = Api.NewMobile();
            var message = "";
            var sent = new UserSendVerficationResponse();
            var user = new ApiUser();
            Assert.True(BusinessLogic.GetInstance().SendVerificationCode(mobile, "98", ref message, ref sent));
            Assert.Equal("120", sent.Expire_time);
            var code = _platform.SentCodes["98" + mobile.TrimStart('0')];

            // Picks a code that must differ from the one sent: "22222" when the sent code is
            // "11111", otherwise "11111".
            Assert.False(BusinessLogic.GetInstance().CheckVerificationCode(code == "11111" ? "22222" : "11111", mobile, "98", ref message, ref user));
            // The refusal text is the server's own message, passed through unchanged.
            Assert.Equal("کد تایید نادرست یا منقضی است", message);

            Assert.True(BusinessLogic.GetInstance().CheckVerificationCode(code, mobile, "98", ref message, ref user));
            Assert.False(string.IsNullOrEmpty(user.Api_token));
            // The stored mobile has no leading zero. A new account has an empty first name and a
            // starting wallet of "20000".
            Assert.Equal(mobile.TrimStart('0'), user.Mobile);
            Assert.Equal("", user.FirstName);
            Assert.Equal("20000", user.Wallet);
        }

        [Fact]
        public void SignInRefusesAFourthCodeWithinFiveMinutesAndANumberThatIsNoPhone()
        {
            var mobile = Api.NewMobile();
            var message = "";
            var sent = new UserSendVerficationResponse();
            // The first three sends to one number succeed, and the fourth is refused with the
            // RequestEntityTooLargeError text.
            for (var i = 0; i < 3; i++)
                Assert.True(BusinessLogic.GetInstance().SendVerificationCode(mobile, "98", ref message, ref sent));

            Assert.False(BusinessLogic.GetInstance().SendVerificationCode(mobile, "98", ref message, ref sent));
            Assert.Equal(MessageReturn.GetInstance().ReturnMessageById("RequestEntityTooLargeError"), message);

            // "12ab" is not a phone number, so it is refused before any code is sent.
            Assert.False(BusinessLogic.GetInstance().SendVerificationCode("12ab", "98", ref message, ref sent));
            Assert.Equal(MessageReturn.GetInstance().ReturnMessageById("PhoneNumberIsNotAcceptable"), message);
        }

        [Fact]
        public void ProfileCompletionAndEditReturnTheStoredNames()
        {
            var signedIn = Api.SignIn();
            var message = "";
            var saved = new ApiUser();
            // The fourth argument is what GetUserData later shows as Gender ("1" after the edit
            // below). The saved user keeps the token it signed in with.
            Assert.True(BusinessLogic.GetInstance().SaveUserData("Sara", "Karimi", "", "0", signedIn.Api_token, signedIn.Uuid, ref message, ref saved));
            Assert.Equal(("Sara", "Karimi", signedIn.Api_token), (saved.FirstName, saved.LastName, saved.Api_token));

            var edited = new Model.DbModels.User();
            // The edit fills a DbModels.User rather than an ApiUser, and the result is marked as
            // logged in.
            Assert.True(BusinessLogic.GetInstance().UpdateUserData("Sara", "Ahmadi", "", "1", signedIn.Api_token, signedIn.Uuid, ref message, ref edited));
            Assert.True(edited.IsLoggedIn);

            var shown = new ApiUser();
            // Reading the profile back from the server shows the edited last name and gender, not
            // the ones first saved.
            Assert.True(BusinessLogic.GetInstance().GetUserData(signedIn.Uuid, signedIn.Api_token, ref message, ref shown));
            Assert.Equal(("Ahmadi", "1"), (shown.LastName, shown.Gender));
        }

        [Fact]
        public void WalletTopUpStaysUnpaidUntilCompletedThenRaisesTheBalanceAndIsListed()
        {
            var user = Api.SignIn();
            var details = new ApplicationDetails();
            Assert.True(ServiceConfig.GetInstance().ApplicationDetails(user.Uuid, user.Api_token, "", ref details));
            // The limits come back as strings, so the amounts below are strings as well.
            Assert.Equal(("10000", "5000000"), (details.WalletChargeMinimum, details.WalletChargeMaximum));

            var message = "";
            var charge = new Wallet_Charge_Response();
            // 5000 is below the 10000 minimum, so it is refused. 50000 is accepted and gives a
            // payment page URL.
            Assert.False(BusinessLogic.GetInstance().WalletCharge(user.Uuid, user.Api_token, "5000", ref message, ref charge));
            Assert.True(BusinessLogic.GetInstance().WalletCharge(user.Uuid, user.Api_token, "50000", ref message, ref charge));
            using (var http = new HttpClient())
                Assert.Contains("پرداخت نشده", http.GetStringAsync(charge.Url).Result);

            var shown = new ApiUser();
            BusinessLogic.GetInstance().GetUserData(user.Uuid, user.Api_token, ref message, ref shown);
            // Until the payment completes, the balance stays at the starting 20000.
            Assert.Equal("20000", shown.Wallet);

            // The payment's id is the last path segment of its URL. Completing it adds 50000, so
            // the balance becomes 20000 + 50000 = 70000.
            _platform.CompletePayment(charge.Url.Split('/').Last());
            BusinessLogic.GetInstance().GetUserData(user.Uuid, user.Api_token, ref message, ref shown);
            Assert.Equal("70000", shown.Wallet);

            var history = new List<Wallet_History>();
            Assert.True(BusinessLogic.GetInstance().GetWalletData(user.Uuid, user.Api_token, ref message, ref history));
            var row = Assert.Single(history);
            // The history has exactly one row: the top-up, numbered "1".
            Assert.Equal(("1", "50000", TransactionType.IncreaseWalletBalance), (row.Index, row.Amount, row.Type));
        }
    }
}
