// The API stand-in's rules: sign-in by SMS code, profiles, wallet, payments, discounts, the
// catalogue as each account sees it, and the course files. Sending the SMS and the payment page
// are sign-in and billing services, not rebuilt: the code is printed and kept in SentCodes, and a
// payment stays unpaid until a test's own call to CompletePayment.
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace CaldaTec.ApiStub
{
    public class Platform
    {
        private static readonly TimeSpan CodeWindow = TimeSpan.FromMinutes(5);
        private const int CodesPerWindow = 3;

        private readonly object _lock = new object();
        private readonly string _mediaFolder;
        private readonly string _urlKey;
        private readonly string _fileKey;
        private readonly List<Account> _accounts = new List<Account>();
        private readonly Dictionary<string, (string Code, DateTime Expires)> _codes = new Dictionary<string, (string, DateTime)>();
        private readonly Dictionary<string, List<DateTime>> _codeRequests = new Dictionary<string, List<DateTime>>();
        private readonly Dictionary<string, Payment> _payments = new Dictionary<string, Payment>();
        private readonly Dictionary<string, Node> _nodes;
        private readonly Dictionary<string, Node> _files;

        public Platform(Catalogue catalogue, string mediaFolder, string urlKey, string fileKey)
        {
            Catalogue = catalogue;
            _mediaFolder = mediaFolder;
            _urlKey = urlKey;
            _fileKey = fileKey;
            _nodes = catalogue.Courses.SelectMany(course => course.SelfAndDescendants()).ToDictionary(node => node.Uuid);
            _files = _nodes.Values.Where(node => node.IsFile).ToDictionary(FileName);
        }

        public Catalogue Catalogue { get; }

        /// <summary>The SMS stand-in's outbox: the last code sent to each country code and number.</summary>
        public Dictionary<string, string> SentCodes { get; } = new Dictionary<string, string>();

        public IResult SendCode(string countryCode, string mobile, string deviceId)
        {
            if (!Regex.IsMatch(mobile ?? "", @"^0?[1-9][0-9]{6,11}$"))
                return Failure(StatusCodes.Status406NotAcceptable, "شماره همراه معتبر نیست");
            var number = countryCode + mobile.TrimStart('0');
            lock (_lock)
            {
                var account = _accounts.FirstOrDefault(a => a.CountryCode + a.Mobile == number);
                if (account != null && !account.Devices.Contains(deviceId) && account.Devices.Count >= Catalogue.DevicesPerAccount)
                    return Failure(StatusCodes.Status409Conflict, "تعداد دستگاه‌های این حساب بیش از حد مجاز است");

                var now = DateTime.UtcNow;
                var requests = _codeRequests.TryGetValue(number, out var list) ? list : _codeRequests[number] = new List<DateTime>();
                requests.RemoveAll(time => now - time > CodeWindow);
                if (requests.Count >= CodesPerWindow)
                    return Failure(StatusCodes.Status413PayloadTooLarge, "درخواست کد بیش از حد مجاز است؛ پنج دقیقه صبر کنید");
                requests.Add(now);

                var duration = Catalogue.Setting("active_code_duration");
                var code = RandomNumberGenerator.GetInt32(10000, 100000).ToString();
                _codes[number] = (code, now.AddSeconds(duration));
                SentCodes[number] = code;
                Console.WriteLine($"SMS to +{number}: {code}");
                return Results.Json(new { status = true, active_duration = duration, expire_time = duration });
            }
        }

        public IResult Verify(string countryCode, string mobile, string code, string deviceId)
        {
            var number = countryCode + (mobile ?? "").TrimStart('0');
            lock (_lock)
            {
                if (!_codes.TryGetValue(number, out var sent) || sent.Code != code || sent.Expires < DateTime.UtcNow)
                    return Failure(StatusCodes.Status400BadRequest, "کد تایید نادرست یا منقضی است");
                _codes.Remove(number);

                var account = _accounts.FirstOrDefault(a => a.CountryCode + a.Mobile == number);
                if (account == null)
                {
                    account = new Account
                    {
                        Uuid = Guid.NewGuid().ToString(),
                        CountryCode = countryCode,
                        Mobile = mobile.TrimStart('0'),
                        ReagentCode = NewReagentCode(),
                        Wallet = Catalogue.Setting("giftForRegisterUser")
                    };
                    _accounts.Add(account);
                }

                if (!account.Devices.Contains(deviceId)) account.Devices.Add(deviceId);
                account.Token = Guid.NewGuid().ToString("N");
                var profile = Profile(account);
                profile["api_token"] = account.Token;
                profile["status"] = "1";
                return Results.Json(new { data = profile });
            }
        }

        public Account Authorize(string uuid, string token)
        {
            lock (_lock)
                return _accounts.FirstOrDefault(a => a.Uuid == uuid && a.Token != null && a.Token == token);
        }

        public IResult UpdateProfile(Account account, string firstName, string lastName, string gender)
        {
            lock (_lock)
            {
                account.FirstName = firstName ?? "";
                account.LastName = lastName ?? "";
                account.Gender = gender == "1" ? "1" : "0";
                return Results.Json(new { status = true, user = Profile(account) });
            }
        }

        public static Dictionary<string, object> Profile(Account account) => new Dictionary<string, object>
        {
            { "uuid", account.Uuid }, { "firstName", account.FirstName }, { "lastName", account.LastName },
            { "gender", account.Gender }, { "mobile", account.Mobile }, { "reagentCode", account.ReagentCode },
            { "wallet", account.Wallet }
        };

        public IResult PreparePayment(Account account, string type, string price, string productUuid, string code, string pageUrl)
        {
            lock (_lock)
            {
                var payment = new Payment { Id = Guid.NewGuid().ToString("N"), Account = account, Type = type };
                if (type == "2")
                {
                    if (!long.TryParse(price, out var amount) || amount < Catalogue.Setting("walletChargeMinimum") ||
                        amount > Catalogue.Setting("walletChargeMaximum"))
                        return Failure(StatusCodes.Status406NotAcceptable, "مبلغ شارژ خارج از محدوده مجاز است");
                    payment.Amount = amount;
                }
                else if (type == "1")
                {
                    var product = Find(productUuid);
                    var saleable = SalePrice(account, product, code);
                    if (saleable == null) return Failure(StatusCodes.Status406NotAcceptable, "این محصول قابل خرید نیست");
                    payment.Product = product;
                    payment.Amount = saleable.Value;
                }
                else
                {
                    return Failure(StatusCodes.Status400BadRequest, "نوع پرداخت نامعتبر است");
                }

                _payments[payment.Id] = payment;
                return Results.Json(new { url = pageUrl + payment.Id, status = true });
            }
        }

        /// <summary>
        /// The billing stand-in's page: it shows the payment and its state, and takes no payment.
        /// </summary>
        public IResult PaymentPage(string id)
        {
            lock (_lock)
            {
                if (!_payments.TryGetValue(id, out var payment)) return Results.NotFound();
                var state = payment.Paid ? "پرداخت شده" : "پرداخت نشده";
                return Results.Content(
                    $"<html dir=\"rtl\"><body><h3>{payment.Amount} تومان</h3><p>{state}</p></body></html>",
                    "text/html; charset=utf-8");
            }
        }

        /// <summary>Completes a payment as the bank would; only a test calls this.</summary>
        public void CompletePayment(string id)
        {
            lock (_lock)
            {
                var payment = _payments[id];
                if (payment.Paid) return;
                payment.Paid = true;
                if (payment.Type == "2")
                {
                    payment.Account.Wallet += payment.Amount;
                    AddTransaction(payment.Account, payment.Amount, 0, "شارژ کیف پول");
                }
                else
                {
                    payment.Account.Bought.Add(payment.Product.Uuid);
                    AddTransaction(payment.Account, payment.Amount, 1, payment.Product.Title);
                }
            }
        }

        public IResult WalletBuy(Account account, string productUuid, string code)
        {
            lock (_lock)
            {
                var product = Find(productUuid);
                var price = SalePrice(account, product, code);
                if (price == null) return Failure(StatusCodes.Status406NotAcceptable, "این محصول قابل خرید نیست");
                if (account.Wallet < price) return Failure(StatusCodes.Status402PaymentRequired, "موجودی کیف پول کافی نیست");
                account.Wallet -= price.Value;
                account.Bought.Add(product.Uuid);
                AddTransaction(account, price.Value, 1, product.Title);
                return Results.Json(new { status = true, wallet = account.Wallet });
            }
        }

        public IResult ApplyDiscount(Account account, string productUuid, string code)
        {
            lock (_lock)
            {
                var product = Find(productUuid);
                var discount = DiscountFor(product, code);
                var priceNew = SalePrice(account, product, code);
                if (discount == null || priceNew == null)
                    return Results.Json(new { status = false, message = "کد تخفیف معتبر نیست" });
                return Results.Json(new
                {
                    status = true,
                    type_discount = "percent",
                    message = $"{discount.Percent} درصد تخفیف اعمال شد",
                    price_old = product.ListPrice,
                    price_new = priceNew,
                    sumDiscount = product.ListPrice - priceNew,
                    total = priceNew
                });
            }
        }

        public IResult Courses(Account account, string categoryUuid)
        {
            lock (_lock)
                return Results.Json(new
                {
                    parents = Catalogue.Categories.Select(c => new { uuid = c.Uuid, title = c.Title, image = c.Image }),
                    data = Catalogue.Courses.Where(c => string.IsNullOrEmpty(categoryUuid) || c.Category == categoryUuid)
                        .OrderBy(c => c.Sort).Select(c => CourseItem(account, c))
                });
        }

        public IResult BoughtCourses(Account account)
        {
            lock (_lock)
                return Results.Json(new { data = Catalogue.Courses.Where(c => account.Bought.Contains(c.Uuid)).Select(c => CourseItem(account, c)) });
        }

        public IResult Product(Account account, string productUuid)
        {
            lock (_lock)
            {
                var product = Find(productUuid);
                if (product == null || product.IsFile) return Failure(StatusCodes.Status404NotFound, "محصول یافت نشد");
                var information = new Dictionary<string, object>
                {
                    { "uuid", product.Uuid }, { "title", product.Title }, { "description", product.Description ?? "" },
                    { "price", PriceFor(account, product) }, { "image", product.Image ?? "" },
                    { "introduce_count", product.Children.Count }, { "introduce_status", "1" }, { "remember_status", "0" },
                    { "continuous", "0" }, { "userAccessCount", _accounts.Count(a => IsBought(a, product)) },
                    { "bookmark", "0" }, { "progress_percent", "0" }, { "slider", (object)product.Slider ?? Array.Empty<object>() }
                };
                var list = product.Children.OrderBy(c => c.Sort).Select(child => child.IsFile ? FileItem(account, child) : ChildItem(account, child));
                return Results.Json(new { data = new { information, list } });
            }
        }

        public IResult Slides(string kind) =>
            Catalogue.Slides.TryGetValue(kind, out var slides) ? Results.Json(new { data = slides }) : Results.NotFound();

        /// <summary>
        /// A course file's bytes: encrypted with AES-CTR under the FileKey for download, or as they
        /// are for online play.
        /// </summary>
        public IResult File(string name, bool encrypted)
        {
            if (!_files.TryGetValue(name, out var file)) return Results.NotFound();
            var bytes = System.IO.File.ReadAllBytes(Path.Combine(_mediaFolder, file.Media));
            return Results.Bytes(encrypted ? AesCtr(bytes) : bytes, encrypted ? "application/octet-stream" : MimeType(file.Media));
        }

        /// <summary>The shipped media as they are: cover images and the slides' files.</summary>
        public IResult Media(string name)
        {
            var path = Path.Combine(_mediaFolder, Path.GetFileName(name));
            return System.IO.File.Exists(path) ? Results.File(path, MimeType(name)) : Results.NotFound();
        }

        private static IResult Failure(int statusCode, string message) =>
            Results.Json(new { status = false, message }, statusCode: statusCode);

        private string NewReagentCode()
        {
            string code;
            do code = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
            while (_accounts.Any(a => a.ReagentCode == code));
            return code;
        }

        private Node Find(string uuid) => uuid != null && _nodes.TryGetValue(uuid, out var node) ? node : null;

        private Discount DiscountFor(Node product, string code) =>
            Catalogue.Discounts.FirstOrDefault(d => product != null && !string.IsNullOrEmpty(code) && d.Code == code && d.ProductUuid == product.Uuid);

        private static bool IsBought(Account account, Node node) =>
            account != null && node.SelfAndAncestors().Any(n => account.Bought.Contains(n.Uuid));

        /// <summary>
        /// The price as the account sees it: 0 free, above 0 on sale, -1 inactive, -3 not for sale,
        /// -2 once the account bought it or a parent of it.
        /// </summary>
        private static long PriceFor(Account account, Node node) =>
            node.ListPrice < 0 ? node.ListPrice : IsBought(account, node) ? -2 : node.ListPrice;

        /// <summary>What the account pays for the product with the code, or null when it is not on sale to it.</summary>
        private long? SalePrice(Account account, Node product, string code)
        {
            if (product == null || product.IsFile || PriceFor(account, product) <= 0) return null;
            return product.ListPrice - product.ListPrice * (DiscountFor(product, code)?.Percent ?? 0) / 100;
        }

        private void AddTransaction(Account account, long amount, int type, string name) =>
            account.Transactions.Add(new Transaction
            {
                amount = amount, type = type, name_value = name, created_at = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            });

        private object CourseItem(Account account, Node course)
        {
            var category = Catalogue.Categories.FirstOrDefault(c => c.Uuid == course.Category);
            return new
            {
                uuid = course.Uuid, parent_uuid = course.Category, parent_title = category?.Title ?? "", title = course.Title,
                summery = course.Summary ?? "", image = course.Image ?? "", file = "", price = PriceFor(account, course),
                learning_status = "2", type = course.Type, sort = course.Sort, bookmark = "0", count_children = course.Children.Count
            };
        }

        private static object ChildItem(Account account, Node child) => new
        {
            uuid = child.Uuid, parent_uuid = child.Parent.Uuid, parent_title = child.Parent.Title, title = child.Title,
            image = child.Image ?? "", file = "", price = PriceFor(account, child), learning_status = "2",
            introduce_count = child.Children.Count, introduce_status = "1", type = child.Type, sort = child.Sort,
            bookmark = "0", count_children = child.Children.Count, progress_percent = "0"
        };

        /// <summary>
        /// A file entry. Its paths, encrypted with the UrlKey, go only to an account that may open it;
        /// the download path ends in 32 hex digits and the media's extension.
        /// </summary>
        private object FileItem(Account account, Node file)
        {
            var open = PriceFor(account, file) == 0 || IsBought(account, file);
            var name = FileName(file);
            return new
            {
                uuid = file.Uuid, title = file.Title, bookmark = "0", image = file.Image ?? "", type = file.Type,
                file = new
                {
                    downloadable = "1", hls_path = "",
                    online_path = open ? EncryptUrl("online/" + name) : "",
                    path = open ? EncryptUrl("files/" + name) : "",
                    size = new FileInfo(Path.Combine(_mediaFolder, file.Media)).Length.ToString(),
                    time = file.Time ?? "", type = ((int)FileTypeOf(file.Media)).ToString(), watermarkable = "1"
                }
            };
        }

        private static string FileName(Node file) =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(file.Uuid))).ToLowerInvariant() + Path.GetExtension(file.Media);

        /// <summary>The client's FileType numbers: image 0, video 1, audio 2, pdf 3, other 4.</summary>
        private enum FileType { Image, Video, Audio, Pdf, Order }

        private static FileType FileTypeOf(string media) => Path.GetExtension(media).ToLowerInvariant() switch
        {
            ".png" or ".jpg" or ".jpeg" => FileType.Image,
            ".mp4" or ".mkv" or ".avi" => FileType.Video,
            ".mp3" or ".wav" or ".wma" => FileType.Audio,
            ".pdf" => FileType.Pdf,
            _ => FileType.Order
        };

        private static string MimeType(string media) => FileTypeOf(media) switch
        {
            FileType.Image => "image/png",
            FileType.Video => "video/mp4",
            FileType.Audio => "audio/mpeg",
            FileType.Pdf => "application/pdf",
            _ => "application/octet-stream"
        };

        /// <summary>AES-CBC with PKCS7 padding under the UrlKey and IV "0000000000000000", in Base64.</summary>
        private string EncryptUrl(string path)
        {
            using var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(_urlKey);
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(path), Encoding.UTF8.GetBytes("0000000000000000")));
        }

        /// <summary>AES-CTR under the FileKey, from the counter "0000000000000000" counting up big-endian.</summary>
        private byte[] AesCtr(byte[] data)
        {
            using var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(_fileKey);
            var counter = Encoding.UTF8.GetBytes("0000000000000000");
            var output = new byte[data.Length];
            for (var offset = 0; offset < data.Length; offset += 16)
            {
                var mask = aes.EncryptEcb(counter, PaddingMode.None);
                for (var i = 0; i < 16 && offset + i < data.Length; i++) output[offset + i] = (byte)(data[offset + i] ^ mask[i]);
                for (var i = counter.Length - 1; i >= 0 && ++counter[i] == 0; i--) { }
            }
            return output;
        }
    }
}
