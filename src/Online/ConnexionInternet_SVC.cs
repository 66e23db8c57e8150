/*
 * Checks whether a URL answers an HTTP HEAD request with status 200 within five seconds, as a
 * light connectivity test.
 */
using System.Net;

namespace LibSVC.Online
{
    public class ConnexionInternet_SVC
    {
        public static bool VerifierConnexion(string url)
        {
            bool returnValue = false;
            HttpWebRequest request;
            try
            {
                request = WebRequest.Create(new System.Uri(url)) as HttpWebRequest;
                request.Method = "HEAD";
                request.Timeout = 5000;
                // GetResponse throws on error statuses, timeouts and unreachable hosts, and a
                // malformed URL throws earlier, so each of these lands in the catch and yields
                // false.
                var response = request.GetResponse() as HttpWebResponse;
                returnValue = (response.StatusCode == HttpStatusCode.OK);
                response.Close();
            }
            catch
            {
                return false;
            }

            return returnValue;
        }
    }
}
