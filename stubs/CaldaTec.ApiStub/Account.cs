// An account of the API stand-in, kept in memory for one run.
namespace CaldaTec.ApiStub
{
    public class Account
    {
        public string Uuid { get; set; }
        public string CountryCode { get; set; }
        public string Mobile { get; set; }
        public string Token { get; set; }
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string Gender { get; set; } = "0";
        public string ReagentCode { get; set; }
        public long Wallet { get; set; }
        public List<string> Devices { get; } = new List<string>();
        public HashSet<string> Bought { get; } = new HashSet<string>();
        public List<Transaction> Transactions { get; } = new List<Transaction>();
    }

    /// <summary>A wallet transaction: type 0 a wallet increase, 1 a purchase.</summary>
    public class Transaction
    {
        public long amount { get; set; }
        public int type { get; set; }
        public string name_value { get; set; }
        public string created_at { get; set; }
    }

    /// <summary>A payment waiting at the billing stand-in's page: type 1 a purchase, 2 a wallet top-up.</summary>
    public class Payment
    {
        public string Id { get; set; }
        public Account Account { get; set; }
        public string Type { get; set; }
        public long Amount { get; set; }
        public Node Product { get; set; }
        public bool Paid { get; set; }
    }
}
