using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using CaldaTec.Logic;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;
using Xunit;

namespace CaldaTec.Tests
{
    /// <summary>
    /// The catalogue, a course and its purchase, through BusinessLogic and ListManagement as the
    /// windows use them, against the API stand-in.
    /// </summary>
    public class CatalogueTests
    {
        /// <summary>
        /// xUnit creates one instance per test, so each test gets a fresh account with its own
        /// wallet and purchases.
        /// </summary>
        private readonly ApiUser _user = Api.SignIn();
        /// <summary>
        /// Passed by ref to every call, so it holds the message of the last call made.
        /// </summary>
        private string _message = "";

        /// <summary>
        /// Asserts that the call succeeded and hands back the parent categories through out and the
        /// courses as the return value.
        /// </summary>
        private List<CourseCategory> Catalogue(out List<CourseParent> parents)
        {
            parents = new List<CourseParent>();
            var courses = new List<CourseCategory>();
            Assert.True(BusinessLogic.GetInstance().GetCourseCategoryAll(_user.Uuid, _user.Api_token, "", ref _message, ref parents, ref courses));
            return courses;
        }

        /// <summary>
        /// Unlike Catalogue, this helper does not assert success, so a caller can check a failed
        /// lookup such as course-archive.
        /// </summary>
        private (ClassInformation Information, List<CourseFile> Files, List<CourseClass> Classes, bool Result) Single(string uuid)
        {
            var information = new ClassInformation();
            var files = new List<CourseFile>();
            var classes = new List<CourseClass>();
            var result = BusinessLogic.GetInstance().GetSingleCourse(_user.Uuid, _user.Api_token, uuid, ref information, ref _message, ref files, ref classes);
            return (information, files, classes, result);
        }

        /// <summary>
        /// The price string must parse as a float. For example, "-2" becomes -2f, which IsSaleable
        /// treats as bought.
        /// </summary>
        private static (bool Saleable, bool Payed, string Message) Saleable(string price)
        {
            var payed = false;
            var message = "";
            var saleable = ListManagement.GetInstance().IsSaleable(float.Parse(price), ref payed, ref message);
            return (saleable, payed, message);
        }

        [Fact]
        public void TheCatalogueIsFilteredByCategoryAndEachPriceSaysWhetherItIsForSale()
        {
            var courses = Catalogue(out var parents);
            Assert.Equal(new[] { "cat-languages", "cat-programming" }, parents.Select(p => p.Uuid));

            // AllTrainingProductsWinControl: the chosen category's courses.
            ListManagement.GetInstance().SerachCourseCategoryListByKeyValue(ref courses, "cat-programming");
            // Filtering happens in place through ref, leaving only the chosen category's courses
            // in server order.
            Assert.Equal(new[] { "course-csharp", "course-archive" }, courses.Select(c => c.Uuid));

            // course-csharp shows as free and already paid, while course-archive can't be bought
            // at all.
            Assert.Equal((true, true, "رایگان"), Saleable(courses[0].Price));
            Assert.Equal((false, false, "غیر قابل خرید"), Saleable(courses[1].Price));
            // Catalogue is fetched again because the courses list above was filtered down to one
            // category.
            Assert.Equal((true, false, "150000 تومان"), Saleable(Catalogue(out _).Single(c => c.Uuid == "course-english").Price));
            Assert.Equal((false, false, "غیر فعال"), Saleable(Catalogue(out _).Single(c => c.Uuid == "course-draft").Price));
        }

        [Fact]
        public void ACourseListsItsClassesAndAClassItsSubClassesOrFiles()
        {
            var classes = new List<CourseClass>();
            Assert.True(BusinessLogic.GetInstance().GetCourseClassesAll(_user.Uuid, _user.Api_token, "course-english", ref _message, ref classes));
            Assert.Equal(new[] { "class-english-1", "class-english-2" }, classes.Select(c => c.Uuid));
            // Each class keeps its parent course's description as raw HTML.
            Assert.All(classes, c => Assert.Equal(("2", "<p>دوره <b>مقدماتی</b> زبان انگلیسی</p>"), (c.Type, c.ParentDescription)));

            var withFiles = Single("class-english-1");
            Assert.True(withFiles.Result);
            Assert.Equal(("150000", 2), (withFiles.Information.Price, withFiles.Files.Count));
            Assert.Equal(new[] { "1", "3" }, withFiles.Files.Select(f => f.Type));
            // Before a purchase, file paths come back empty. After buying, they are filled (see
            // the purchase test).
            Assert.All(withFiles.Files, f => Assert.Equal("", f.Path));

            var withSubClasses = Single("class-english-2");
            var subClass = Assert.Single(withSubClasses.Classes);
            // A sub-class names its parent class through ParentUuid and ParentTitle.
            Assert.Equal(("3", "class-english-2", "درس دوم"), (subClass.Type, subClass.ParentUuid, subClass.ParentTitle));

            var empty = Single("course-archive");
            // The lookup fails with FilesNotUploaded, yet the course information is still filled
            // in.
            Assert.False(empty.Result);
            Assert.Equal(MessageReturn.GetInstance().ReturnMessageById("FilesNotUploaded"), _message);
            Assert.Equal("دوره بایگانی", empty.Information.Title);
        }

        [Fact]
        public void ADiscountedWalletPurchaseMakesTheCourseBoughtAndItsFilesOpen()
        {
            var discount = new ApplyDiscountResponse();
            Assert.False(BusinessLogic.GetInstance().ApplyDiscount(_user.Uuid, _user.Api_token, "course-english", "NOPE", ref _message, ref discount));
            Assert.Equal("کد تخفیف معتبر نیست", _message);
            Assert.True(BusinessLogic.GetInstance().ApplyDiscount(_user.Uuid, _user.Api_token, "course-english", "WELCOME20", ref _message, ref discount));
            // WELCOME20 takes 20% off: 150000 - 30000 = 120000.
            Assert.Equal(("150000", "120000", "30000"), (discount.PriceOld, discount.PriceNew, discount.SumDiscount));

            // The new account's 20000 is too little.
            var paid = new Wallet_Pay_response();
            // The new account's 20000 is short of 120000. The status is the string "False", not a
            // bool.
            Assert.False(BusinessLogic.GetInstance().WalletPay(_user.Uuid, _user.Api_token, "course-english", "WELCOME20", ref _message, ref paid));
            Assert.Equal("False", paid.Statue);

            var charge = new Wallet_Charge_Response();
            // Topping up 100000 makes 120000, exactly the discounted price, so the balance ends at
            // "0".
            Assert.True(BusinessLogic.GetInstance().WalletCharge(_user.Uuid, _user.Api_token, "100000", ref _message, ref charge));
            Api.Platform.CompletePayment(charge.Url.Split('/').Last());
            Assert.True(BusinessLogic.GetInstance().WalletPay(_user.Uuid, _user.Api_token, "course-english", "WELCOME20", ref _message, ref paid));

            var shown = new ApiUser();
            BusinessLogic.GetInstance().GetUserData(_user.Uuid, _user.Api_token, ref _message, ref shown);
            Assert.Equal("0", shown.Wallet);
            // A bought course's price becomes "-2", which IsSaleable reports as saleable and paid.
            Assert.Equal("-2", Catalogue(out _).Single(c => c.Uuid == "course-english").Price);
            Assert.Equal((true, true), (Saleable("-2").Saleable, Saleable("-2").Payed));
            var files = Single("class-english-1");
            Assert.Equal("-2", files.Information.Price);
            // After the purchase, every file of the class has a path.
            Assert.All(files.Files, f => Assert.NotEqual("", f.Path));

            var parents = new List<CourseParent>();
            var owned = new List<CourseCategory>();
            // Owned courses list only course-english, so free courses don't count as owned.
            Assert.True(BusinessLogic.GetInstance().GetUserCourse(_user.Uuid, _user.Api_token, ref _message, ref parents, ref owned));
            Assert.Equal("course-english", Assert.Single(owned).Uuid);
        }

        [Fact]
        public void AnOnlinePurchaseGivesAPaymentPageThatStaysUnpaid()
        {
            var payment = new OnlinePayResponse();
            Assert.True(BusinessLogic.GetInstance().OnlinePay(_user.Uuid, _user.Api_token, "150000", "class-english-1", null, ref _message, ref payment));
            using (var http = new HttpClient())
                Assert.Contains("پرداخت نشده", http.GetStringAsync(payment.Url).Result);
            // The payment page was never completed, so the class still shows its full price.
            Assert.Equal("150000", Single("class-english-1").Information.Price);
        }
    }
}
