/*
 * Talks to QRZ.com in two ways. Search keeps a session key in the instance and logs in with the
 * stored user name and password only when it has none. When a lookup reply shows the key has
 * expired, it retries once with a fresh login. A callsign that is not found gives null, and login
 * failures and exceptions are also logged. The static logbook calls share PostLogbook, which adds
 * the API key, posts the fields as a form and parses the name=value reply, so they need no session
 * and no earlier call.
 */
using BriveDex;
using StationMaster.Classes;
using StationMaster.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace StationMaster
{
    /// <summary>
    /// QRZ.com's XML data service (callsign lookups with a session key got from the QRZ user name
    /// and password) and its logbook API (uploads and deletes with the QRZ API key).
    /// </summary>
    public class QrzAPI
    {
        /// <summary>
        /// Cached across Search calls on this instance only; null means the next Search logs in
        /// first.
        /// </summary>
        private string sessionKey;

        /// <summary>
        /// Read from RegistrySettings on every use, so a changed setting applies to the next
        /// request. The default is used only when the setting gives null.
        /// </summary>
        private static string XmlUrl => (RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_xml_url) ?? "https://xmldata.qrz.com/xml/current/").ToString();
        private static string LogbookUrl => (RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_logbook_url) ?? "https://logbook.qrz.com/api").ToString();

        /// <summary>
        /// Returns null when the callsign is not found or the service refuses. A session key that
        /// has expired is replaced by a new login once.
        /// </summary>
        public async Task<IOpSearch> Search(string callsign)
        {
            try
            {
                // At most two passes. With a stale key, pass 0 gets neither a Callsign nor a
                // Session Key and clears the key; pass 1 then logs in again and repeats the
                // lookup. A second such reply ends the loop with null.
                for (int attempt = 0; attempt < 2; attempt++)
                {
                    if (sessionKey == null)
                    {
                        string username = (RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_username) ?? "").ToString().Trim();
                        string password = (RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_password) ?? "").ToString().Trim();
                        // The credentials are URL-escaped. The reply's Session element carries the
                        // new Key, or an Error that is logged when there is no Key.
                        var login = await GetXml($"username={Uri.EscapeDataString(username)}&password={Uri.EscapeDataString(password)}&agent=StationMaster");
                        sessionKey = Field(login.Element(login.Name.Namespace + "Session"), "Key");
                        if (sessionKey == null)
                        {
                            SMDebug.Log("QRZ login failed: " + Field(login.Element(login.Name.Namespace + "Session"), "Error"));
                            return null;
                        }
                    }
                    // The cached key goes in unescaped, while the callsign is trimmed and escaped.
                    // A null callsign throws here and ends in the catch.
                    var reply = await GetXml($"s={sessionKey}&callsign={Uri.EscapeDataString(callsign.Trim())}");
                    var c = reply.Element(reply.Name.Namespace + "Callsign");
                    if (c != null)
                    {
                        // The service's name element goes to lname and its mqsl element to msql.
                        // The bools are true only for the text "1", so a missing element gives
                        // false, while a missing text field stays null.
                        return new Callsign
                        {
                            call = Field(c, "call"), aliases = Field(c, "aliases"), dxcc = Field(c, "dxcc"), name_fmt = Field(c, "name_fmt"),
                            fname = Field(c, "fname"), lname = Field(c, "name"), addr1 = Field(c, "addr1"), addr2 = Field(c, "addr2"),
                            state = Field(c, "state"), zip = Field(c, "zip"), country = Field(c, "country"), lat = Field(c, "lat"),
                            lon = Field(c, "lon"), grid = Field(c, "grid"), ccode = Field(c, "ccode"), land = Field(c, "land"),
                            email = Field(c, "email"), image = Field(c, "image"), eqsl = Field(c, "eqsl") == "1", msql = Field(c, "mqsl") == "1",
                            cqzone = Field(c, "cqzone"), ituzone = Field(c, "ituzone"), lotw = Field(c, "lotw") == "1", geoloc = Field(c, "geoloc"),
                        };
                    }
                    // A reply that still carries the key means the session is good and the callsign was not found.
                    if (Field(reply.Element(reply.Name.Namespace + "Session"), "Key") != null)
                    {
                        return null;
                    }
                    // The reply has neither a Callsign nor a Key, so the session is taken as
                    // expired and the next pass logs in.
                    sessionKey = null;
                }
            }
            catch (Exception ex)
            {
                // Network errors, error statuses and unparsable replies all end here as null,
                // leaving the cached key as it was.
                SMDebug.Log("QRZ lookup failed: " + ex.Message);
            }
            return null;
        }

        /// <summary>Uploads one ADIF record to the QRZ logbook; returns its LOGID, or null when refused.</summary>
        public static async Task<string> AddAdifToQRZAsync(string adif)
        {
            var reply = await PostLogbook(new Dictionary<string, string> { { "ACTION", "INSERT" }, { "ADIF", adif } });
            // Needs RESULT=OK and a LOGID. The empty dictionary from a failed post therefore gives
            // null.
            return reply.TryGetValue("RESULT", out var result) && result == "OK" && reply.TryGetValue("LOGID", out var logId) ? logId : null;
        }

        public static async Task delete_contact(string qrzLogId)
        {
            // The reply is not read here; PostLogbook has already logged any refusal or failure.
            await PostLogbook(new Dictionary<string, string> { { "ACTION", "DELETE" }, { "LOGIDS", qrzLogId } });
        }

        /// <summary>The reply's name=value pairs; empty when the request failed.</summary>
        private static async Task<Dictionary<string, string>> PostLogbook(Dictionary<string, string> fields)
        {
            // Adds KEY to the caller's dictionary before the try, so passing a dictionary that
            // already holds KEY throws to the caller.
            fields.Add("KEY", (RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_api_key) ?? "").ToString().Trim());
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("User-Agent", "StationMaster");
                    HttpResponseMessage response = await httpClient.PostAsync(LogbookUrl, new FormUrlEncodedContent(fields));
                    string body = await response.Content.ReadAsStringAsync();
                    // Splits the body on & and each pair at its first =. For example,
                    // "RESULT=OK&LOGID=123" gives RESULT→OK and LOGID→123. Pieces without = are
                    // dropped, and a name seen twice makes ToDictionary throw into the catch.
                    var reply = body.Split('&').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2).ToDictionary(p => p[0].Trim(), p => Uri.UnescapeDataString(p[1]));
                    if (!reply.TryGetValue("RESULT", out var result) || result != "OK")
                    {
                        // A refusal is only logged; the parsed reply is still returned for the
                        // caller to check.
                        SMDebug.Log($"QRZ logbook {fields["ACTION"]} refused: {body}");
                    }
                    return reply;
                }
            }
            catch (Exception ex)
            {
                SMDebug.Log($"QRZ logbook {fields["ACTION"]} failed: {ex.Message}");
                return new Dictionary<string, string>();
            }
        }

        private static async Task<XElement> GetXml(string query)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                // GetStringAsync throws on an error status, and Parse throws on a body that is not
                // XML; Search catches both.
                return XElement.Parse(await httpClient.GetStringAsync(XmlUrl + "?" + query));
            }
        }

        /// <summary>
        /// Looks the child up in the parent's own namespace, so replies with or without a default
        /// namespace both work. Gives null when the parent or the child is missing.
        /// </summary>
        private static string Field(XElement parent, string name) => parent?.Element(parent.Name.Namespace + name)?.Value;

        /// <summary>One callsign's details from the XML data service.</summary>
        public class Callsign : IOpSearch
        {
            public string call { get; set; }
            public string aliases { get; set; }
            public string dxcc { get; set; }
            public string name_fmt { get; set; }
            public string fname { get; set; }
            public string lname { get; set; }
            public string addr1 { get; set; }
            public string addr2 { get; set; }
            public string state { get; set; }
            public string zip { get; set; }
            public string country { get; set; }
            public string lat { get; set; }
            public string lon { get; set; }
            public string grid { get; set; }
            public string ccode { get; set; }
            public string land { get; set; }
            public string email { get; set; }
            public string image { get; set; }
            public bool eqsl { get; set; }
            public bool msql { get; set; }
            public string cqzone { get; set; }
            public string ituzone { get; set; }
            public bool lotw { get; set; }
            public string geoloc { get; set; }
        }
    }
}
