/*
 * Listens on a UDP port for XML contact messages from logging programs and turns them into log
 * entries. StartListener loops until its CancellationToken is cancelled and acts on each datagram
 * by its root element. contactdelete removes a contact, contactinfo adds one, and contactreplace
 * removes the old record before adding the new one. Adding goes through logContactAsync, which
 * saves locally and then uploads; deleting goes through DeleteEverywhere, which uses remote ids
 * stored on the local record. Settings are read from RegistrySettings each time a step runs.
 */
using BriveDex;
using StationMaster.Classes;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace StationMaster
{
    public class UDPListenerN1MM
    {
        /// <summary>
        /// Maps the band text from the message to a band name by exact string match. For example
        /// "14" gives "20", "1.8" gives "160" and "432" gives "70cm"; any other text, including a
        /// value such as "14.074", returns an empty string.
        /// </summary>
        private string GetBand(string st)
        {
            if (st == "1") return "160";
            else if (st == "1.8") return "160";
            else if (st == "3") return "80";
            else if (st == "3.5") return "80";
            else if (st == "5") return "60";
            else if (st == "7") return "40";
            else if (st == "10") return "30";
            else if (st == "14") return "20";
            else if (st == "18") return "17";
            else if (st == "21") return "15";
            else if (st == "24") return "12";
            else if (st == "28") return "10";
            else if (st == "50") return "6";
            else if (st == "70") return "4";
            else if (st == "144") return "2";
            else if (st == "145") return "2";
            else if (st == "146") return "2";
            else if (st == "430") return "70cm";
            else if (st == "431") return "70cm";
            else if (st == "432") return "70cm";
            else if (st == "433") return "70cm";
            else if (st == "434") return "70cm";
            else if (st == "435") return "70cm";
            else if (st == "436") return "70cm";
            else if (st == "437") return "70cm";
            else if (st == "438") return "70cm";
            else if (st == "439") return "70cm";
            else if (st == "440") return "70cm";
            return "";
        }

        /// <summary>
        /// Blocks the calling thread for the listener's whole life and returns only after
        /// cancellation or a SocketException; other exceptions are not caught here and reach the
        /// caller.
        /// </summary>
        public void StartListener(CancellationToken cancellationToken)
        {
            try
            {
                // A stored port of zero or below falls back to 3444; the setting is cast straight
                // to int, so it must hold an integer.
                int _port = (int)RegistrySettings.GetSetting(RegistrySettings.SettingName.xml_server_port) > 0 ? (int)RegistrySettings.GetSetting(RegistrySettings.SettingName.xml_server_port) : 3444;
                using UdpClient receivingUdpClient = new UdpClient(_port);
                IPEndPoint RemoteIpEndPoint = new IPEndPoint(IPAddress.Any, _port);
                while (!cancellationToken.IsCancellationRequested)
                {
                    // Polling Available instead of blocking in Receive lets the loop notice
                    // cancellation within about 100 ms even when no datagrams arrive.
                    if (receivingUdpClient.Available == 0)
                    {
                        Thread.Sleep(100);
                        continue;
                    }
                    Byte[] receiveBytes = receivingUdpClient.Receive(ref RemoteIpEndPoint); // Blocking call => Thread continues execution after single UDP datagram received
                    // Encoding.ASCII turns any non-ASCII byte into '?', so such characters in a
                    // field arrive altered.
                    string returnData = Encoding.ASCII.GetString(receiveBytes, 0, receiveBytes.Length);
                    SMDebug.Log("N1MM/HRD Listener received: " + returnData);

                    XDocument saveDoc;
                    try
                    {
                        saveDoc = XDocument.Parse(returnData);
                    }
                    catch (XmlException ex)
                    {
                        // A datagram that is not XML is skipped; the listener carries on.
                        SMDebug.Log("N1MM/HRD Listener skipped a datagram that is not XML: " + ex.Message);
                        continue;
                    }
                    // The parsed document is reloaded into an XmlDocument so elements can be
                    // reached by name through its indexer, which returns null for a missing
                    // element; the checks below rely on that.
                    XmlDocument xmlDoc = new XmlDocument(); //* create an XML document object
                    xmlDoc.LoadXml(saveDoc.ToString());

                    // Only the root element decides the action; a document with none of the three
                    // known roots is ignored.
                    if (xmlDoc["contactdelete"] != null)
                    {
                        XmlNode contactdelete = xmlDoc["contactdelete"];
                        if (contactdelete["ID"].InnerText != null)
                        {
                            // Hyphens are stripped from every contact ID read here, so deletes and
                            // inserts use the same key form.
                            DeleteEverywhere(contactdelete["ID"].InnerText.Replace("-", ""));
                        }
                    }
                    else if (xmlDoc["contactinfo"] != null || xmlDoc["contactreplace"] != null)
                    {
                        XmlNode contactinfo;

                        // A replace is a delete then an add: the old record and its remote copies
                        // go first, then the new contact is logged.
                        if (xmlDoc["contactreplace"] != null)
                        {
                            contactinfo = xmlDoc["contactreplace"];
                            DeleteEverywhere(contactinfo["ID"].InnerText.Replace("-", "")); //Delete from everywhere
                        }
                        else
                        {
                            contactinfo = xmlDoc["contactinfo"];
                        }

                        Contact contact = new Contact();
                        try
                        {
                            // Worked example: txfreq 1407400 becomes 14074 from N1MM and 1407.4
                            // from any other app; a missing txfreq stores "0", and a non-numeric
                            // one throws and drops the contact.
                            if (contactinfo["txfreq"] != null)
                            {
                                if (contactinfo["app"] != null && contactinfo["app"].InnerText == "N1MM")
                                {
                                    contact.freq = ((Double.Parse(contactinfo["txfreq"].InnerText ?? "0")) / 100).ToString();
                                }
                                else
                                {
                                    // WSJT-X sends a different unit
                                    contact.freq = ((Double.Parse(contactinfo["txfreq"].InnerText ?? "0")) / 1000).ToString();
                                }
                            }
                            else
                            {
                                contact.freq = "0";
                            }

                            // Each field is copied only when its element exists; absent elements
                            // leave the Contact's own defaults in place.
                            if (contactinfo["ID"] != null) contact.ID = (contactinfo["ID"].InnerText ?? "").Replace("-", "");
                            if (contactinfo["call"] != null) contact.call = contactinfo["call"].InnerText ?? "";
                            if (contactinfo["mode"] != null) contact.mode = contactinfo["mode"].InnerText ?? "SSB";
                            if (contactinfo["submode"] != null) contact.sub_mode = contactinfo["submode"].InnerText ?? "";
                            if (contactinfo["exchange1"] != null) contact.MiscText = contactinfo["exchange1"].InnerText ?? "";
                            if (contactinfo["comment"] != null) contact.comment = contactinfo["comment"].InnerText ?? "";
                            if (contactinfo["name"] != null) contact.name = contactinfo["name"].InnerText ?? "";
                            // operator fills station_callsign first; mycall is used only when
                            // operator is missing or empty.
                            if (contactinfo["operator"] != null) contact.station_callsign = contactinfo["operator"].InnerText ?? "";
                            if (contactinfo["power"] != null) contact.power = contactinfo["power"].InnerText ?? "";
                            if (contactinfo["band"] != null) contact.band = GetBand(contactinfo["band"].InnerText ?? "");
                            if (contactinfo["snt"] != null) contact.snt = contactinfo["snt"].InnerText ?? "59";
                            if (contactinfo["rcv"] != null) contact.rcv = contactinfo["rcv"].InnerText ?? "59";
                            if (contactinfo["gridsquare"] != null) contact.GridSquare = contactinfo["gridsquare"].InnerText ?? "";
                            if (contactinfo["contestname"] != null) contact.contest_id = contactinfo["contestname"].InnerText ?? "DX";
                            if (contactinfo["sntnr"] != null) contact.SentNr = contactinfo["sntnr"].InnerText ?? "";
                            if (contactinfo["rcvnr"] != null) contact.contest_recieved = (contactinfo["rcvnr"].InnerText ?? "").Trim();

                            if (String.IsNullOrEmpty(contact.station_callsign) && contactinfo["mycall"] != null)
                            {
                                contact.station_callsign = contactinfo["mycall"].InnerText ?? "";
                            }

                            try
                            {
                                // A missing timestamp element throws here and the inner catch
                                // swallows it, so neither branch runs and DateIsSet keeps the
                                // value Contact starts with.
                                if (DateTime.TryParse(contactinfo["timestamp"].InnerText, out DateTime dt))
                                {
                                    contact.DateIsSet = true;
                                    contact.TS = dt;
                                }
                                else
                                {
                                    contact.DateIsSet = false;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        catch (Exception ex)
                        {
                            // A contact that cannot be read is not logged.
                            SMDebug.Log("N1MM/HRD Listener could not read the contact: " + ex.Message);
                            continue;
                        }

                        // Not awaited: the loop goes straight back to polling, so several contacts
                        // can be logging at once, each handling its own errors.
                        logContactAsync(contact);
                    }
                }
                receivingUdpClient.Close();
            }
            catch (SocketException sockEx)
            {
                // A message containing "ONLY ONE" is treated as the port already being bound,
                // reported as a second running instance.
                if (sockEx.Message.ToUpper().Contains("ONLY ONE"))
                {
                    SMDebug.Log("N1MM/HRD Listener already running, have you got another Station Master running?");
                    System.Windows.Forms.MessageBox.Show("N1MM/HRD Listener already running, have you got another Station Master running ?", "Station Master Already Running!");
                    return;
                }
                else
                {
                    // After this message the method still returns; nothing in this loop restarts
                    // the listener.
                    SMDebug.Log("N1MM/HRD Listener crashed, it will be automatically restarted. The error was: " + sockEx.ToString());
                    System.Windows.Forms.MessageBox.Show("N1MM/HRD Listener crashed, it will be automatically restarted.\n\nThe error was: `" + sockEx.Message + "`");
                }
            }
        }

        /// <summary>
        /// Order matters: cloud_id and qrz_id are read from the local log row before that row is
        /// deleted at the end, as they are the only link to the remote copies. An empty or "0" id
        /// means no upload there. The cloud delete needs no setting; the QRZ delete also needs
        /// auto-upload enabled and an API key.
        /// </summary>
        private static void DeleteEverywhere(string ID)
        {
            string cloud_id = new SQLDataLayer().GetLogItemField(ID, "cloud_id");
            if (cloud_id != "" && cloud_id != "0")
            {
                new SMCloudAPI().delete_contact(cloud_id);
            }

            string qrz_id = new SQLDataLayer().GetLogItemField(ID, "qrz_id");
            if (qrz_id != "" && qrz_id != "0")
            {
                if (Boolean.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_auto_contact_upload_enabled) ?? "False").ToString()))
                {
                    if (!String.IsNullOrEmpty((RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_api_key) ?? "").ToString()))
                    {
                        QrzAPI.delete_contact(qrz_id);
                    }
                }
            }

            new SQLDataLayer().DeleteFromGeneralLog(ID);
        }

        /// <summary>
        /// Fills power from user_power when empty, completes missing fields, stores the contact
        /// locally, then uploads when Program reports Internet access. The local ID from
        /// DxlogNewContact keys every later step: it receives the cloud and QRZ ids that
        /// DeleteEverywhere reads, and eQSL and QRZ read the stored record back by it.
        /// </summary>
        async void logContactAsync(Contact contact)
        {
            if (String.IsNullOrEmpty(contact.power)) { contact.power = (string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.user_power) ?? ""); }
            contact = await contact.AddMissingFieldsAsync();
            try
            {
                string ID = await new SQLDataLayer().DxlogNewContact(contact, true);
                // Set after DxlogNewContact has run, so rig_name is filled only for the cloud
                // payload built below.
                contact.rig_name = Program.rig_name;
                if (InternetAvailable())
                { // If Internet is available
                    // Cloud errors are caught on their own, so eQSL and QRZ uploads still run when
                    // the cloud post fails; no cloud id is stored then.
                    try
                    {
                        string cloud_id = await SMCloudAPI.AddAdifToSMCloudAsync(SQLDataLayer.ConvertLogToDict(contact));
                        new SQLDataLayer().SetCloudId(ID, cloud_id);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message, "ERROR posting log to cloud");
                    }

                    // eQSL upload needs auto-upload enabled plus a username and password, and
                    // works from the stored record by ID.
                    if (Boolean.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.eqsl_auto_contact_upload_enabled) ?? "False").ToString()))
                    {
                        if (!String.IsNullOrEmpty((RegistrySettings.GetSetting(RegistrySettings.SettingName.eqsl_username) ?? "").ToString()))
                        {
                            if (!String.IsNullOrEmpty((RegistrySettings.GetSetting(RegistrySettings.SettingName.eqsl_password) ?? "").ToString()))
                            {
                                Classes.Eqsl.UploadContactById(ID);
                            }
                        }
                    }

                    if (Boolean.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_auto_contact_upload_enabled) ?? "False").ToString()))
                    {
                        if (!String.IsNullOrEmpty((RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_api_key) ?? "").ToString()))
                        {
                            // The ADIF sent to QRZ is read back from the local log, and the
                            // returned id is stored so DeleteEverywhere can remove it later.
                            string qrz_id = await QrzAPI.AddAdifToQRZAsync(new SQLDataLayer().GetAdiItemFromLog(ID));
                            new SQLDataLayer().setQrzId(ID, qrz_id);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers the local save and the uploads; a failure in AddMissingFieldsAsync
                // happens before this try.
                SMDebug.Log("Failed to log contact: " + ex.ToString());
                System.Windows.Forms.MessageBox.Show("Autolog Failed with error:  `" + ex.Message + "`");
            }
        }

        /// <summary>
        /// Returns the flag kept in Program rather than checking the network.
        /// </summary>
        public bool InternetAvailable()
        {
            return Program.internetAvailable;
        }
    }
}
