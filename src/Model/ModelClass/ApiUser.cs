namespace CaldaTec.Model.ModelClass
{
    /// <summary>
    /// The user as the API replies with it, token included. Files that import only this namespace
    /// name it User through an alias.
    /// </summary>
    public class ApiUser
    {
        public string Api_token { get; set; }
        public string Uuid { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Gender { get; set; }
        public string Mobile { get; set; }
        public string ReagentCode { get; set; }
        /// <summary>
        /// The profile image (a BitmapImage), typed dynamic so that the API classes also load where
        /// WPF is absent.
        /// </summary>
        public dynamic Image { get; set; }

        public string Wallet { get; set; }
        public string Status { get; set; }
    }
}
