/*
 * Sends station data to a cloud log service over HTTP and reads some back: QSO upserts and
 * deletions, rig-control settings, recent club QSOs, and SSTV image and MP3 uploads. Each call
 * builds its own HttpClient and reads the API key from the registry settings. Every method except
 * the rig-control lookup stops before any request when the key is empty. The base address comes
 * from host, though on a machine whose name contains the dev workstation text the debug flag can
 * send requests to devhost instead. Every method catches its own exceptions and turns them into
 * null, false or nothing.
 */
using Newtonsoft.Json;
using StationMaster.Classes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace StationMaster
{
    internal class SMCloudAPI
    {

        /// <summary>
        /// Starts false. On the dev machine path, a true value picks devhost over host; while it
        /// stays false, both branches of each method post to host.
        /// </summary>
        private static bool debug = false;
        /// <summary>
        /// Read from the registry each time it is used, so a changed cloud_api_url takes effect on
        /// the next request; a missing setting falls back to the built-in default address.
        /// </summary>
        private static string host => (BriveDex.RegistrySettings.GetSetting(BriveDex.RegistrySettings.SettingName.cloud_api_url) ?? "https://api.qso-cloud.example").ToString();
        private static string devhost = "http://127.0.0.1:8001";

        /// <summary>
        /// Asks the service to remove the QSO with the given cloud id, which is sent as qdo_id.
        /// Being async void, callers cannot await it, and its outcome is not returned.
        /// </summary>
        public async void delete_contact(String cloud_id)
        {
            try
            {
                var API_KEY = (BriveDex.RegistrySettings.GetSetting(BriveDex.RegistrySettings.SettingName.cloud_api_key) ?? "").ToString();
                if (string.IsNullOrEmpty(API_KEY))
                {
                    return;
                }
                var fields = new Dictionary<string, string>();
                fields.Add("api_key", API_KEY.TrimEnd('/'));
                fields.Add("qdo_id", cloud_id);
                using (HttpClient httpClient = new HttpClient())
                {
                    // Both branches send the same request unless debug is true, in which case the
                    // dev machine targets devhost.
                    if (Environment.MachineName.Contains("DEV-WORKSTATION") == true)
                    {
                        await httpClient.PostAsync((debug ? devhost : host) + "/api/qso/nuke", new FormUrlEncodedContent(fields));


                    }
                    else
                    {
                        await httpClient.PostAsync(host + "/api/qso/nuke", new FormUrlEncodedContent(fields));

                    }

                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Posts the rig settings as one JSON object string in the data form field. For example, a
        /// dictionary with key Mode and value USB is sent as {"Mode":"USB"}. Like delete_contact,
        /// it is async void and reports nothing back.
        /// </summary>
        public async void ReportRadioSettingsToCloud(Dictionary<string, string> fields)
        {
            try
            {
                var API_KEY = (BriveDex.RegistrySettings.GetSetting(BriveDex.RegistrySettings.SettingName.cloud_api_key) ?? "").ToString();
                if (string.IsNullOrEmpty(API_KEY))
                {
                    return;
                }
                var data = new Dictionary<string, string>();
                data.Add("api_key", API_KEY.TrimEnd('/'));
                data.Add("data", System.Text.Json.JsonSerializer.Serialize(fields));
                using (HttpClient httpClient = new HttpClient())
                {
                    if (Environment.MachineName.Contains("DEV-WORKSTATION") == true)
                    {
                        await httpClient.PostAsync((debug ? devhost : host) + "/api/rigcontrol/upsert", new FormUrlEncodedContent(data));


                    }
                    else
                    {
                        await httpClient.PostAsync(host + "/api/rigcontrol/upsert", new FormUrlEncodedContent(data));

                    }

                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Fetches the stored rig settings for a callsign, which is URL-escaped into the path, so
        /// G4ABC/P is sent as G4ABC%2FP. No API key and no body are sent. Any exception, such as a
        /// network error or a body that is not valid JSON, yields null.
        /// </summary>
        public async Task<RigControl> GetRigControlSettingsFor(String station_callsign)
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    HttpResponseMessage response;
                    if (Environment.MachineName.Contains("DEV-WORKSTATION") == true)
                    {
                        response = await httpClient.PostAsync((debug ? devhost : host) + "/api/rig_control/" + Uri.EscapeDataString(station_callsign), null);


                    }
                    else
                    {
                         response = await httpClient.PostAsync(host + "/api/rig_control/" + Uri.EscapeDataString(station_callsign), null);

                    }

                    return JsonConvert.DeserializeObject<RigControl>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                return null;

            }
        }
        /// <summary>
        /// Shape of the rig-control JSON; Newtonsoft fills these public fields by name, and fields
        /// absent from the JSON keep null or 0.
        /// </summary>
        public class RigControl
        {
            public String station_callsign;
            public String Mode;
            public Double Freq;
            public String rig_name;
        }
        /// <summary>
        /// Shape of a QSO as the service returns it; qdo_id is the cloud id that
        /// AddAdifToSMCloudAsync checks and returns as text.
        /// </summary>
        public class Qso
        {
            public Int64 qdo_id;
            public String station_callsign;
            public String Call;
            public String Mode;
            public Double Freq;
            public DateTime created_at;
            public String? error_message;
        }

        /// <summary>
        /// Upserts one QSO, given as field names and values serialized into the data field, and
        /// returns its cloud id as text. For example, a success reply with body {"qdo_id":4711}
        /// gives "4711". A missing key, a non-success status, an id of 0 or less, or any exception
        /// gives null. An empty success body deserializes to null, and the exception from reading
        /// its id is caught the same way.
        /// </summary>
        public static async Task<String?> AddAdifToSMCloudAsync(Dictionary<string, string> fields)
        {
            try
            {
                var API_KEY = (BriveDex.RegistrySettings.GetSetting(BriveDex.RegistrySettings.SettingName.cloud_api_key) ?? "").ToString();
                if (string.IsNullOrEmpty(API_KEY))
                {
                    return null;
                }

                var SerializedData = new Dictionary<string, string>();
                SerializedData.Add("api_key", API_KEY.TrimEnd('/'));
                SerializedData.Add("data", System.Text.Json.JsonSerializer.Serialize(fields));
                using (HttpClient httpClient = new HttpClient())
                {
                    if (Environment.MachineName.Contains("DEV-WORKSTATION"))
                    {
                        using (HttpResponseMessage response = await httpClient.PostAsync((debug ? devhost : host) + "/api/qso/upsert", new FormUrlEncodedContent(SerializedData)))
                        {
                            // The body is deserialized before the status is tested; on a failed
                            // status the && short-circuits, so qdo_id is read only for a success
                            // reply.
                            Qso QsoAttributes = JsonConvert.DeserializeObject<Qso>(await response.Content.ReadAsStringAsync());
                            // A refusal carries no id: null, as for any other failure.
                            return response.IsSuccessStatusCode && QsoAttributes.qdo_id > 0 ? QsoAttributes.qdo_id.ToString() : null;
                        }

                    }
                    else
                    {
                        using (HttpResponseMessage response = await httpClient.PostAsync(host + "/api/qso/upsert", new FormUrlEncodedContent(SerializedData)))
                        {
                            Qso QsoAttributes = JsonConvert.DeserializeObject<Qso>(await response.Content.ReadAsStringAsync());
                            // A refusal carries no id: null, as for any other failure.
                            return response.IsSuccessStatusCode && QsoAttributes.qdo_id > 0 ? QsoAttributes.qdo_id.ToString() : null;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
            }

            // Reached only when an exception was caught, since every path inside the try returns.
            return null;
        }

        /// <summary>
        /// Returns the recent QSOs that the latest_myclub endpoint gives for this API key. Off the
        /// dev machine, Limit goes into the path, so Limit 5 requests /api/qso/latest_myclub/5. A
        /// missing key or any exception gives null.
        /// </summary>
        public async Task<List<Qso>?> GetLatestQsosFromMyClub( int Limit = 2)
        {
            try
            {
                var API_KEY = (BriveDex.RegistrySettings.GetSetting(BriveDex.RegistrySettings.SettingName.cloud_api_key) ?? "").ToString();
                if (string.IsNullOrEmpty(API_KEY))
                {
                    return null;
                }
                var fields = new Dictionary<string, string>();
                fields.Add("api_key", API_KEY.TrimEnd('/'));
                using (HttpClient httpClient = new HttpClient())
                {
                    HttpResponseMessage response;
                    if (Environment.MachineName.Contains("DEV-WORKSTATION"))
                    {
                        response = await httpClient.PostAsync((debug ? devhost : host) + "/api/qso/latest_myclub/10", new FormUrlEncodedContent(fields));


                    }
                    else
                    {
                        response = await httpClient.PostAsync(host + $"/api/qso/latest_myclub/{Limit}", new FormUrlEncodedContent(fields));

                    }



                    return JsonConvert.DeserializeObject<List<Qso>>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        /// <summary>
        /// Uploads SSTV images in one multipart request, optionally tied to a QSO by cloud id, and
        /// returns whether the status was a success. The server's reply text is shown in a message
        /// box on both paths. Files that cannot be opened and network errors are logged and give
        /// false.
        /// </summary>
        internal async Task<bool> PostSSTVImages(List<string> files, string? cloud_id = null)
        {
            try
            {
                // The trailing-slash trim runs before the emptiness test here, so a key made only
                // of slashes counts as missing.
                var API_KEY = (BriveDex.RegistrySettings.GetSetting(BriveDex.RegistrySettings.SettingName.cloud_api_key) ?? "").ToString().TrimEnd('/');
                if (string.IsNullOrEmpty(API_KEY))
                {
                    return false;
                }

                // Disposing the content also closes the files it reads.
                using HttpClient httpClient = new HttpClient();
                using var content = new MultipartFormDataContent();
                // Parts are named file_1, file_2 and so on in list order, each carrying the full
                // path as its file name.
                int i = 0;
                foreach (var f in files)
                {
                    i++;
                    // File.Open throws for a missing path, which ends in the catch; streams added
                    // before that are closed when content is disposed.
                    var contentFile = new StreamContent(File.Open(f, FileMode.Open));
                    content.Add(contentFile, $"file_{i}", f);
                }
                // Without a cloud id, no qso_id part is sent.
                if (cloud_id != null)
                    content.Add(new StringContent(cloud_id), "qso_id");
                content.Add(new StringContent(API_KEY), "api_key");
                if (Environment.MachineName.Contains("DEV-WORKSTATION") == true)
                {
                    HttpResponseMessage response = await httpClient.PostAsync((debug ? devhost : host) + "/api/sstv/bulkupload", content);
                    MessageBox.Show(await response.Content.ReadAsStringAsync());
                    return response.IsSuccessStatusCode;
                }
                else
                {
                    HttpResponseMessage response = await httpClient.PostAsync(host + "/api/sstv/bulkupload", content);
                    MessageBox.Show(await response.Content.ReadAsStringAsync());
                    return response.IsSuccessStatusCode;

                }

            }
            catch (Exception ex)
            {
                SMDebug.Log("SSTV image upload failed: " + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// Same multipart upload as PostSSTVImages but to the MP3 endpoint and without showing the
        /// reply; returns true only on a success status.
        /// </summary>
        internal async Task<bool> PostMp3(List<string> mp3files, string cloud_id)
        {
            try
            {
                var API_KEY = (BriveDex.RegistrySettings.GetSetting(BriveDex.RegistrySettings.SettingName.cloud_api_key) ?? "").ToString().TrimEnd('/');
                if (string.IsNullOrEmpty(API_KEY))
                {
                    return false;
                }
                // Disposing the content also closes the files it reads.
                using HttpClient httpClient = new HttpClient();
                using var content = new MultipartFormDataContent();
                int i = 0;
                foreach (var f in mp3files)
                {
                    i++;
                    var contentFile = new StreamContent(File.Open(f, FileMode.Open));
                    content.Add(contentFile, $"file_{i}", f);
                }
                if (cloud_id != null)
                    content.Add(new StringContent(cloud_id), "qso_id");
                content.Add(new StringContent(API_KEY), "api_key");

                if (Environment.MachineName.Contains("DEV-WORKSTATION") == true)
                {
                    HttpResponseMessage response = await httpClient.PostAsync((debug ? devhost : host) + "/api/mp3/bulkupload", content);
                    return response.IsSuccessStatusCode;
                }
                else
                {
                    HttpResponseMessage response = await httpClient.PostAsync(host + "/api/mp3/bulkupload", content);
                    return response.IsSuccessStatusCode;

                }

            }
            catch (Exception ex)
            {
                SMDebug.Log("MP3 upload failed: " + ex.Message);
            }
            return false;
        }
    }


}
