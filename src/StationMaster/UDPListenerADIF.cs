/*
 * Listens for logged contacts that arrive as ADIF text in UDP datagrams and turns each one into a
 * stored contact. StartListenerAsync polls the socket and rewrites each datagram into a uniform
 * ADIF string. It then parses that string and maps the first record onto a Contact, which it hands
 * to logContactAsync without awaiting. logContactAsync saves the contact locally; when Program's
 * internet flag is set, it also uploads it to the cloud and, if enabled, to eQSL and QRZ. The
 * returned ids are stored against the local row.
 */
using BriveDex;
using StationMaster.Classes;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;

namespace StationMaster
{
    public class UDPListenerADIF
    {
        /// <summary>
        /// Uses the registry port if it is above 0, otherwise 2333.
        /// </summary>
        private readonly int listenPort = (int)RegistrySettings.GetSetting(RegistrySettings.SettingName.udp_server_port) > 0 ? (int)RegistrySettings.GetSetting(RegistrySettings.SettingName.udp_server_port) : 2333;

        private bool keeptrying = true;
        /// <summary>
        /// Runs until the token is cancelled; the token is checked between datagrams and every 100
        /// ms while idle. Only SocketException is caught here, and any other exception faults the
        /// returned task.
        /// </summary>
        public async Task StartListenerAsync(CancellationToken cancellationToken)
        {
            try
            {
                using UdpClient listener = new UdpClient(listenPort);
                IPEndPoint groupEP = new IPEndPoint(System.Net.IPAddress.Any, listenPort);

                while (!cancellationToken.IsCancellationRequested)
                {
                    // Receive is called only when data is waiting, so the loop never blocks in it;
                    // Thread.Sleep holds the running thread for each wait.
                    if (listener.Available == 0)
                    {
                        System.Threading.Thread.Sleep(100);
                        continue;
                    }
                    byte[] bytes = listener.Receive(ref groupEP);
                    // ASCII decoding turns any byte above 127 into '?'.
                    string receivedData = System.Text.Encoding.ASCII.GetString(bytes, 0, bytes.Length);
                    // Any header the sender included, up to and including <EOH> in any letter case
                    // (5 is its length), is dropped and a fixed header is put in its place.
                    if (receivedData.ToUpper().Contains("<EOH>"))
                    {
                        receivedData = receivedData.Substring(receivedData.ToUpper().IndexOf("<EOH>") + 5);
                    }
                    receivedData = "<adif_ver:5>3.1.0<programid:13>StationMaster<EOH>" + receivedData;
                    // Puts a space before every '<' not already preceded by one, so
                    // <CALL:4>K1AB<FREQ:6>14.074 becomes " <CALL:4>K1AB <FREQ:6>14.074".
                    receivedData = System.Text.RegularExpressions.Regex.Replace(receivedData, "(?<! )<", " <");
                    SMDebug.Log("UDP Log Listener received: " + receivedData);

                    if (receivedData.Contains("CALL", StringComparison.Ordinal) && receivedData.Contains("<FREQ", StringComparison.Ordinal))
                    {
                        // Lower-cases known tags so that the lower-case Fields lookups below match
                        // them. The colon keeps <STX: from rewriting the start of <STX_STRING:.
                        // The last Replace drops a space right after '>', so "<EOH> <call" becomes
                        // "<EOH><call".
                        receivedData = receivedData.Replace("<BAND", "<band")
                             .Replace("<CALL", "<call")
                             .Replace("<FREQ", "<freq")
                             .Replace("<MODE", "<mode")
                             .Replace("<SUBMODE", "<submode")
                             .Replace("<NAME", "<name")
                             .Replace("<COMMENT", "<comment")
                             .Replace("<RST_SENT", "<rst_sent")
                             .Replace("<RST_RCVD", "<rst_rcvd")
                             .Replace("<TX_POWER", "<tx_power")
                             .Replace("<TX_PWR", "<tx_pwr")
                             .Replace("<MY_GRIDSQUARE", "<my_gridsquare")
                             .Replace("<GRIDSQUARE", "<gridsquare")
                             .Replace("<QSO_DATE", "<qso_date")
                             .Replace("<TIME_ON", "<time_on")
                             .Replace("<STX_STRING:", "<stx_string:")
                             .Replace("<STX:", "<stx:")
                             .Replace("<SRX_STRING:", "<srx_string:")
                             .Replace("<SRX:", "<srx:")
                             .Replace("<LAT", "<lat")
                             .Replace("<LON", "<lon")
                            .Replace("> ", ">");
                    }

                    StationMasterAdiFile adiiFile;
                    // Only the first record is used, and an empty record list is logged like a
                    // parse failure.
                    if (StationMasterAdiFile.TryParse(receivedData, out adiiFile))
                    {
                        if (adiiFile.records2.Count == 0)
                        {
                            SMDebug.Log("UDP Log Listener failed to parse: " + receivedData);
                            continue;
                        }
                        // power tries tx_pwr, then tx_power, then TxPower, then the user_power
                        // setting, then "". freq is in kHz, so 14.0745 MHz gives 14074.5. An empty
                        // or null RST defaults to 59.
                        Contact thisContact = new Contact()
                        {
                            power = (adiiFile.records2[0].Fields.TryGetValue("tx_pwr", out string power_value) ? power_value :
                            (adiiFile.records2[0].Fields.TryGetValue("tx_power", out string pwr_value) ? pwr_value :
                            adiiFile.records2[0].TxPower ?? ((string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.user_power) ?? "")))) ?? "",
                            sub_mode = (adiiFile.records2[0].Fields.TryGetValue("submode", out string SubModeValue) ? SubModeValue : "") ?? "",
                            band = adiiFile.records2[0].Band,
                            // ADIF gives MHz with a dot; a record without a frequency gets 0.
                            freq = (Math.Round((double.TryParse(adiiFile.records2[0].FreqMHz, NumberStyles.Float, CultureInfo.InvariantCulture, out double freqMHz) ? freqMHz : 0) * 1000, 3)).ToString(),
                            mode = (adiiFile.records2[0].Mode) ?? "",
                            call = adiiFile.records2[0].Call ?? "",
                            station_callsign = adiiFile.records2[0].StationCallsign ?? "",
                            snt = (adiiFile.records2[0].RstSent ?? "") != "" ? (adiiFile.records2[0].RstSent ?? "") : "59",
                            rcv = (adiiFile.records2[0].RstReceived ?? "") != "" ? (adiiFile.records2[0].RstReceived ?? "") : "59",
                            myGridSquare = (adiiFile.records2[0].MyGridSquare ?? "") != "" ? (adiiFile.records2[0].MyGridSquare ?? "") : "",
                            GridSquare = (adiiFile.records2[0].GridSquare ?? "") != "" ? (adiiFile.records2[0].GridSquare ?? "") : "",
                        };
                        if (adiiFile.records2[0].Fields.TryGetValue("comment", out string value))
                        {
                            thisContact.comment = value ?? "";
                        }
                        if (adiiFile.records2[0].Fields.TryGetValue("name", out string nameValue))
                        {
                            thisContact.name = nameValue ?? "";
                        }
                        if (adiiFile.records2[0].Fields.TryGetValue("stx", out string stx))
                        {
                            thisContact.SentNr = stx ?? "";
                        }
                        if (adiiFile.records2[0].Fields.TryGetValue("stx_string", out string stx_text))
                        {
                            thisContact.MiscText = stx_text ?? "";
                        }
                        if (adiiFile.records2[0].Fields.TryGetValue("srx", out string srx))
                        {
                            thisContact.contest_recieved = srx ?? "";
                        }
                        // An srx that is empty or "0" counts as not received, so srx_string takes
                        // its place; srx 0 with srx_string NY gives NY.
                        if (string.IsNullOrEmpty(thisContact.contest_recieved) || thisContact.contest_recieved == "0")
                        {
                            if (adiiFile.records2[0].Fields.TryGetValue("srx_string", out string srxString))
                            {
                                thisContact.contest_recieved = (srxString ?? "");
                            }
                        }

                        // QsoStart is used only when it is set and parses back from its string
                        // form; otherwise DateIsSet is false.
                        if (adiiFile.records2[0].QsoStart != DateTime.MinValue && DateTime.TryParse($"{adiiFile.records2[0].QsoStart}", out DateTime contactDateTime))
                        {
                            thisContact.DateIsSet = true;
                            thisContact.TS = contactDateTime;
                        }
                        else
                        {
                            thisContact.DateIsSet = false;
                        }

                        thisContact = await thisContact.AddMissingFieldsAsync();
                        // Not awaited, so the loop returns to the socket while the contact is
                        // saved and uploaded.
                        logContactAsync(thisContact);
                        continue;
                    }
                    else
                    {
                        SMDebug.Log("UDP Log Listener failed to parse: " + receivedData);
                        continue;
                    }
                }
                listener.Close();
            }
            catch (SocketException ex)
            {
                keeptrying = false;
                // A port already in use gives a socket message containing "only one"; that case is
                // shown and the method returns.
                if (ex.Message.ToUpper().Contains("ONLY ONE"))
                {
                    SMDebug.Log("UDP Log Listner already running, have you got another Station Master running ?");
                    System.Windows.Forms.MessageBox.Show("UDP Log Listner already running, have you got another Station Master running ?", caption: "Station Master Already Running!");
                    return;
                }
                // Any other socket error is logged in full and shown, after which the method
                // returns and listening stops.
                SMDebug.Log("UDP Log Listner crashed, it will be automatically restarted. The error was: " + ex.ToString());

                System.Windows.Forms.MessageBox.Show("UDP Log Listner crashed, it will be automatically restarted.\n\nThe error was: `" + ex.Message + "`");


            }
        }

        /// <summary>
        /// Saves the contact locally first, and the returned row id ties the cloud, eQSL and QRZ
        /// ids to that row. Cloud errors are caught on their own so that the eQSL and QRZ steps
        /// still run. Any other exception ends the remaining steps and is logged and shown.
        /// </summary>
        private async void logContactAsync(Contact contact)
        {
            try
            {
                string ID = await new SQLDataLayer().DxlogNewContact(contact, true);
                // Set after the local insert, so rig_name reaches the cloud dictionary built
                // below.
                contact.rig_name = Program.rig_name;
                

                if (InternetAvailable())
                {
                    try
                    {
                        // newid is null when the upload failed, and SetCloudId receives it as is.
                        string newid = await SMCloudAPI.AddAdifToSMCloudAsync(SQLDataLayer.ConvertLogToDict(contact));
                        new SQLDataLayer().SetCloudId(ID, newid);

                    }
                    catch (Exception ex)
                    {
                        SMDebug.Log("Error posting log to cloud in UDPLIstner. The error was: " + ex.ToString());
                        MessageBox.Show(ex.Message, caption: "ERROR posting log to cloud");
                    }

                    // bool.Parse accepts True or False in any letter case, and other stored text
                    // throws into the outer catch. The eQSL upload also needs a non-empty username
                    // and password.
                    if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.eqsl_auto_contact_upload_enabled) ?? "False").ToString()) && !string.IsNullOrEmpty((RegistrySettings.GetSetting(RegistrySettings.SettingName.eqsl_username) ?? "").ToString()) && !string.IsNullOrEmpty((RegistrySettings.GetSetting(RegistrySettings.SettingName.eqsl_password) ?? "").ToString()))
                    {
                        Classes.Eqsl.UploadContactById(ID);
                    }
                    // Rereads the ADIF item from the local log by id and stores the returned QRZ
                    // id against the same row.
                    if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_auto_contact_upload_enabled) ?? "False").ToString()) && !string.IsNullOrEmpty((RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_api_key) ?? "").ToString()))
                    {
                        var QrzId = await QrzAPI.AddAdifToQRZAsync(new SQLDataLayer().GetAdiItemFromLog(ID));

                        new SQLDataLayer().setQrzId(ID, QrzId);
                    }
                }
            }
            catch (Exception ex)
            {
                SMDebug.Log("Error logging contact in UDPLIstner. The error was: " + ex.ToString());
                MessageBox.Show("Autolog Failed with error:  `" + ex.Message + "`");
            }

        }

        /// <summary>
        /// Returns Program's cached flag; no network check is made here.
        /// </summary>
        public static bool InternetAvailable()
        {
            return Program.internetAvailable;


        }
    }
}
