/*
 * Checks that logging a contact sends it by UDP as an N1MM contactinfo XML datagram to the
 * configured forwarder host and port. A loopback listener receives the datagram, which is parsed
 * and compared element by element with the logged contact, including its ID.
 */
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using BriveDex;
using static BriveDex.RegistrySettings;

namespace StationMaster.Tests
{
    public class ForwarderTests
    {
        [Fact]
        public async Task LoggedContactIsForwardedAsN1mmXml()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndPoint and
            // saved as the forwarder port.
            using (var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                // Receive throws after five seconds instead of blocking the test when nothing is
                // forwarded.
                listener.Client.ReceiveTimeout = 5000;
                SaveSetting(SettingName.udp_forwarder_host, "127.0.0.1");
                SaveSetting(SettingName.xml_forwarder_port, ((IPEndPoint)listener.Client.LocalEndPoint).Port);
                SaveSetting(SettingName.enable_xml_forwarder, "True");
                // The ADIF forwarder is switched off, leaving the XML forwarder as the one
                // enabled.
                SaveSetting(SettingName.enable_adif_forwarder, "False");
                try
                {
                    var sql = new SQLDataLayer();
                    sql.InitiateDatabase();
                    string id = await sql.DxlogNewContact(new Contact { call = "EA3XYZ", freq = "14074", mode = "FT8", snt = "-3", rcv = "-9", name = "Jordi", GridSquare = "JN11" });

                    IPEndPoint from = null;
                    var xml = XElement.Parse(System.Text.Encoding.UTF8.GetString(listener.Receive(ref from)));

                    Assert.Equal("contactinfo", xml.Name.LocalName);
                    Assert.Equal(id, (string)xml.Element("ID"));
                    Assert.Equal("EA3XYZ", (string)xml.Element("call"));
                    // UDPListenerN1MM divides an N1MM txfreq by 100 to get kHz and maps band "14" to 20m.
                    Assert.Equal(1407400, double.Parse((string)xml.Element("txfreq")));
                    Assert.Equal("14", (string)xml.Element("band"));
                    Assert.Equal("Jordi", (string)xml.Element("name"));
                }
                finally
                {
                    // Switches XML forwarding off again, also after a failed assert, so later
                    // tests that log contacts do not forward them.
                    SaveSetting(SettingName.enable_xml_forwarder, "False");
                }
            }
        }
    }
}
