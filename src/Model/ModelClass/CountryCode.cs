namespace CaldaTec.Model.ModelClass
{
    /// <summary>
    /// A country and its dial code, such as "+98".
    /// </summary>
    public class CountryCode
    {
        public string Name { get; set; }
        public string DialCode { get; set; }
    }
}
