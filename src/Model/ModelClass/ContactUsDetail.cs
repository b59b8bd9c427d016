/*
 * Groups contact details and social-media links for display. Each one is a plain string that is
 * neither checked nor parsed here.
 */
namespace CaldaTec.Model.ModelClass
{
    public class ContactUsDetail
    {
        public string AboutUs { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Aparat { get; set; }
        public string Facebook { get; set; }
        public string Instagram { get; set; }
        public string Telegram { get; set; }
        public string TelegramChannel { get; set; }
        public string Twitter { get; set; }
        public string Youtube { get; set; }
    }
}
