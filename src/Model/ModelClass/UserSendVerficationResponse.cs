namespace CaldaTec.Model.ModelClass
{
    /// <summary>
    /// The reply to a verification-code request; durations are in seconds.
    /// </summary>
    public class UserSendVerficationResponse
    {
        public string Status { get; set; }
        public string Active_duration { get; set; }
        public string Expire_time { get; set; }
    }
}
