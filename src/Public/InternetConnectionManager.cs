/*
 * Checks whether the application's base URL host answers a ping, and returns false on any failure
 * instead of throwing.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace CaldaTec.Public
{
    public static class InternetConnectionManager
    {
        public static async Task<bool> IsConnetionOk()
        {
            try
            {
                using (var ping = new Ping())
                {
                    var hostname = ResourceReader.GetInstance().GetBaseUrl();

                    if (hostname.StartsWith("https://"))
                    {
                        hostname = hostname.Substring(8);
                    }

                    var reply = await ping.SendPingAsync(hostname);

                    if (reply.Status == IPStatus.Success) return true;
                }

                return false;
            }
            catch (Exception)
            {
                // Any exception from reading the URL or pinging counts as no connection.
                return false;
            }
        }
    }
}
