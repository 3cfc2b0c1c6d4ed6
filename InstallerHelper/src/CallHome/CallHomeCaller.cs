/*
 * Posts JSON bodies to the licence server and reads its answers: GetToken trades a licence key for
 * a token, and Call reports an event with that token. Both go through Post, which joins the server
 * URL and the path with exactly one slash. Both log failures instead of throwing. The licence key
 * reaches the log only through StringForLoggingComputer.
 */
using BrandingNS;
using CallHome.Enums;
using Common.Json;
using Logging.Api;
using Logging.OP;
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Text;

namespace CallHome
{
    /// <summary>
    /// Client of the licence and call-home server at Urls.Licenses_Url: JSON posted to
    /// "/token" and "/callhome" below it.
    /// </summary>
    public class CallHomeCaller
    {
        /// <summary>
        /// True only when the server answers with a token for the licence key.
        /// </summary>
        public bool GetToken(string licenseKey, bool isInstallation, ref string token)
        {
            try
            {
                // A reply that is not a JSON object of strings throws and is caught below, while a
                // JSON null gives a null dictionary.
                var answer = CommonJsonConverter.DeserializeObject<Dictionary<string, string>>(
                    Post("token", new { LicenseKey = licenseKey, IsInstallation = isInstallation }));
                // token is written only on success, so otherwise the caller's value stays as it
                // was.
                if (answer != null && answer.TryGetValue("Token", out string answeredToken) && !string.IsNullOrEmpty(answeredToken))
                {
                    token = answeredToken;
                    Logger.Information("Got a token for the license key '" + new StringForLoggingComputer().GetLicenseKeyOrTokenForLogging(licenseKey) + "'.");
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("The license key '" + new StringForLoggingComputer().GetLicenseKeyOrTokenForLogging(licenseKey) + "' got no token.", ex);
            }
            return false;
        }

        public void Call(string token, CallType callType, string text)
        {
            try
            {
                // The reply body is ignored; only a thrown error, such as WebClient's exception
                // for an error status, counts as failure, and it is only logged.
                Post("callhome", new { Token = token, CallType = callType.ToString(), Text = text });
                Logger.Information("Called home with " + callType + ".");
            }
            catch (Exception ex)
            {
                Logger.Error("Could not call home with " + callType + ".", ex);
            }
        }

        string Post(string path, object body)
        {
            using (var webClient = new WebClient() { Encoding = Encoding.UTF8 })
            {
                webClient.Headers[HttpRequestHeader.ContentType] = "application/json";
                // UploadString sends a POST and returns the response body as text.
                return webClient.UploadString(Urls.Licenses_Url.TrimEnd('/') + "/" + path, CommonJsonConverter.SerializeObject(body));
            }
        }

        static readonly ILogger Logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
