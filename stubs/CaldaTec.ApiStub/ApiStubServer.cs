// Stand-in for the platform's REST API: the routes CaldaTec's BusinessLogic and ServiceConfig call.
// Fields come as query parameters; past sign-in each request carries uuid and api_token.
namespace CaldaTec.ApiStub
{
    public static class ApiStubServer
    {
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args,
                ContentRootPath = AppContext.BaseDirectory
            });
            var configuration = builder.Configuration;
            var platform = new Platform(
                Catalogue.Load(Path.Combine(AppContext.BaseDirectory, configuration["DataFile"])),
                Path.Combine(AppContext.BaseDirectory, "media"),
                configuration["UrlKey"],
                configuration["FileKey"]);
            builder.Services.AddSingleton(platform);
            var app = builder.Build();

            var api = app.MapGroup("/api");
            api.MapPost("/user/store", (HttpRequest r) =>
                platform.SendCode(Q(r, "countryCode"), Q(r, "mobile"), Q(r, "device_id")));
            api.MapPost("/user/verification", (HttpRequest r) =>
                platform.Verify(Q(r, "countryCode"), Q(r, "mobile"), Q(r, "verification_code"), Q(r, "device_id")));
            api.MapGet("/config", (HttpRequest r) => Results.Json(new { status = true, version = Q(r, "version") }));
            api.MapGet("/user/push_token", (HttpRequest r) => string.IsNullOrEmpty(Q(r, "device_id"))
                ? Results.StatusCode(StatusCodes.Status400BadRequest)
                : Results.Json(new { status = true }));
            api.MapGet("/about-us", () => Results.Json(new Dictionary<string, object> { { "about-us", platform.Catalogue.AboutUs } }));
            api.MapGet("/firstpage/slide/{kind}", (string kind) => platform.Slides(kind));

            Signed(api.MapGet("/firstpage", (HttpRequest r) =>
                Results.Json(new { settings = new { general = platform.Catalogue.Settings } })));
            Signed(api.MapPost("/user/update", (HttpRequest r) =>
                platform.UpdateProfile(Account(r), Q(r, "first_name"), Q(r, "last_name"), Q(r, "gender"))));
            Signed(api.MapPost("/user/show", (HttpRequest r) => Results.Json(new { data = Platform.Profile(Account(r)) })));
            Signed(api.MapPost("/user/history-wallet", (HttpRequest r) => Results.Json(new { data = Account(r).Transactions })));
            Signed(api.MapPost("/payment/prepare", (HttpRequest r) =>
                platform.PreparePayment(Account(r), Q(r, "type"), Q(r, "price"), Q(r, "product_uuid"), Q(r, "code"),
                    $"{r.Scheme}://{r.Host}/payment/")));
            Signed(api.MapPost("/wallet/buy", (HttpRequest r) => platform.WalletBuy(Account(r), Q(r, "product_uuid"), Q(r, "code"))));
            Signed(api.MapPost("/discount/apply", (HttpRequest r) => platform.ApplyDiscount(Account(r), Q(r, "product_uuid"), Q(r, "code"))));
            Signed(api.MapPost("/product/list/training", (HttpRequest r) => platform.Courses(Account(r), Q(r, "product_uuid"))));
            Signed(api.MapPost("/product/user-product", (HttpRequest r) => platform.BoughtCourses(Account(r))));
            Signed(api.MapPost("/product/single", (HttpRequest r) => platform.Product(Account(r), Q(r, "product_uuid"))));
            Signed(api.MapPost("/messageTitle/list", () => Results.Json(new { data = platform.Catalogue.Messages })));

            app.MapGet("/payment/{id}", (string id) => platform.PaymentPage(id));
            app.MapGet("/files/{name}", (string name) => platform.File(name, encrypted: true));
            app.MapGet("/online/{name}", (string name) => platform.File(name, encrypted: false));
            app.MapGet("/media/{name}", (string name) => platform.Media(name));
            return app;

            // A signed route answers 401, with a status and message as other refusals carry, unless
            // api_token is the current token of the account uuid names.
            void Signed(RouteHandlerBuilder route) => route.AddEndpointFilter(async (context, next) =>
            {
                var account = platform.Authorize(Q(context.HttpContext.Request, "uuid"), Q(context.HttpContext.Request, "api_token"));
                if (account == null) return Results.Json(new { status = false, message = "نشست شما منقضی شده است" }, statusCode: StatusCodes.Status401Unauthorized);
                context.HttpContext.Items[nameof(Account)] = account;
                return await next(context);
            });
        }

        private static string Q(HttpRequest request, string name) => request.Query[name].ToString();

        private static Account Account(HttpRequest request) => (Account)request.HttpContext.Items[nameof(Account)];
    }
}
