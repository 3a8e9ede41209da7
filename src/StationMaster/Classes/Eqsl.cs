/*
 * Uploads one logged contact to the eQSL service. It reads the credentials and upload address from
 * registry settings, takes the contact's ADIF record from the log database by ID, and posts them
 * as form fields. When the reply text reports added records or a duplicate, the contact is marked
 * as sent. Errors during the post are swallowed, so the entry simply stays unsent.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace StationMaster.Classes
{
    public class Eqsl
    {
        public static async Task UploadContactById(string ID)
        {
            BriveDex.SQLDataLayer SQLDataLayer = new BriveDex.SQLDataLayer();
            // A missing setting becomes an empty string, and the form is still posted.
            String username = BriveDex.RegistrySettings.GetSetting(BriveDex.RegistrySettings.SettingName.eqsl_username)?.ToString().Trim() ?? "";
            String password = BriveDex.RegistrySettings.GetSetting(BriveDex.RegistrySettings.SettingName.eqsl_password)?.ToString().Trim() ?? "";

            var formData = new List<KeyValuePair<string, string>>();
            formData.Add(new KeyValuePair<string, string>("EQSL_USER", username));
            formData.Add(new KeyValuePair<string, string>("EQSL_PSWD", password));
            // The ADIF record is fetched before the try block, so an exception here reaches the
            // caller instead of being swallowed.
            formData.Add(new KeyValuePair<string, string>("ADIFData", SQLDataLayer.GetAdiItemFromLog(ID)));

            try
            {
                var response = await SendPostRequest((BriveDex.RegistrySettings.GetSetting(BriveDex.RegistrySettings.SettingName.eqsl_url) ?? "https://www.eQSL.cc/qslcard/importADIF.cfm").ToString(), formData);
                // The outcome is judged only from substrings of the reply body; the HTTP status
                // code is not checked.
                if (response.Contains("No match on eQSL_User/eQSL_Pswd"))
                {
                    MessageBox.Show("Incorrect eQSL username or password, please correct them in File > Settings. or remove them completely to avoid this error message.", "eQSL Error");
                    return;
                }
                else if (response.Contains("records added") || response.Contains("Duplicate"))
                {
                    // A reply containing "Duplicate" also marks the contact as sent.
                    SQLDataLayer.seteQslSent(ID);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates a new HttpClient for each call and returns the body text whatever the response
        /// status is.
        /// </summary>
        private static async Task<string> SendPostRequest(string url, List<KeyValuePair<string, string>> formData)
        {
            using (var client = new HttpClient())
            {
                var content = new FormUrlEncodedContent(formData);
                var response = await client.PostAsync(url, content);
                return await response.Content.ReadAsStringAsync();
            }
        }
    }
}
