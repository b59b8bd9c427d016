using CaldaTec.Dal.DatabaseContext;

namespace CaldaTec.Model.DbModels
{
    /// <summary>
    /// The signed-in user as stored locally; IsLoggedIn marks the account the start opens.
    /// </summary>
    public class User : BaseEntity
    {
        public string ApiToken { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Gender { get; set; }
        public string Image { get; set; }
        public string Mobile { get; set; }
        public string CountryCode { get; set; }
        public string ReagentCode { get; set; }
        public string Status { get; set; }
        public string Wallet { get; set; }
        public bool IsLoggedIn { get; set; }
    }
}
