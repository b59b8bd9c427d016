using System.IO;

namespace CaldaTec.Properties
{
    /// <summary>
    /// The program's embedded resources.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The UTF-8 bytes of a JSON list of countries with their dial codes.
        /// </summary>
        internal static byte[] CountryCodes
        {
            get
            {
                using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("CaldaTec.Properties.CountryCodes.json"))
                using (var bytes = new MemoryStream())
                {
                    stream.CopyTo(bytes);
                    return bytes.ToArray();
                }
            }
        }
    }
}
