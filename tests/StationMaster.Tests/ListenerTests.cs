/*
 * Starts the ADIF and N1MM UDP listeners on fixed local ports, sends them datagrams, and polls the
 * log until the expected rows appear or disappear. Each listener runs on the thread pool with a
 * cancellation token that the test signals in its finally block. Rows are looked up by callsign,
 * so each datagram carries a call of its own.
 */
using System.Data;
using System.Net.Sockets;
using System.Text;
using BriveDex;
using static BriveDex.RegistrySettings;

namespace StationMaster.Tests
{
    public class ListenerTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this setup runs before every test in the
        /// class.
        /// </summary>
        public ListenerTests()
        {
            // The contacts stay local: no cloud, QRZ or eQSL upload, no lookup.
            Program.internetAvailable = false;
            SaveSetting(SettingName.qrz_callsign_lookup_enabled, "False");
            new SQLDataLayer().InitiateDatabase();
        }

        static void Send(int port, string datagram)
        {
            using (var client = new UdpClient())
            {
                byte[] bytes = Encoding.ASCII.GetBytes(datagram);
                client.Send(bytes, bytes.Length, "127.0.0.1", port);
            }
        }

        /// <summary>
        /// Reads the whole log on each call and returns the first row whose Call matches exactly,
        /// or null.
        /// </summary>
        static DataRow Logged(string call) =>
            new SQLDataLayer().Dxlog().Rows.Cast<DataRow>().FirstOrDefault(r => r["Call"].ToString() == call);

        /// <summary>
        /// Polls every 100 ms for up to 10 seconds and checks once more at the end, so a condition
        /// that turns true at the deadline still passes.
        /// </summary>
        static bool WaitUntil(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Thread.Sleep(100);
            }
            return condition();
        }

        [Fact]
        public void AdifDatagramBecomesAContact()
        {
            SaveSetting(SettingName.udp_server_port, 23391);
            var cancel = new CancellationTokenSource();
            Task.Run(() => new UDPListenerADIF().StartListenerAsync(cancel.Token));
            try
            {
                // Gives the listener time to bind its port; a datagram sent before the port is
                // bound is lost.
                Thread.Sleep(300);
                // A record without a frequency, with its band, is logged too, and the listener carries on.
                Send(23391, "<call:5>G0NOF<band:3>20m<mode:3>FT8<qso_date:8>20240213<time_on:6>201900<eor>");
                Send(23391, "<call:5>G0UDP<freq:6>14.074<mode:3>FT8<qso_date:8>20240213<time_on:6>202000<rst_sent:3>-01<rst_rcvd:3>-09<eor>");
                Assert.True(WaitUntil(() => Logged("G0UDP") != null));
                DataRow row = Logged("G0UDP");
                Assert.Equal("20m", row["Band"]);
                Assert.Equal(new DateTime(2024, 2, 13, 20, 20, 0), (DateTime)row["TimeStamp"]);
                Assert.True(WaitUntil(() => Logged("G0NOF") != null));
            }
            finally
            {
                // Signals the listener's token, also when an assert has thrown.
                cancel.Cancel();
            }
        }

        [Fact]
        public void N1mmContactIsLoggedReplacedAndDeleted()
        {
            SaveSetting(SettingName.xml_server_port, 34491);
            var cancel = new CancellationTokenSource();
            Task.Run(() => new UDPListenerN1MM().StartListener(cancel.Token));
            // Every datagram built here carries the same ID, so the replace and delete below act
            // on the contact that contactinfo logged.
            string Contact(string element, string call) =>
                $"<?xml version=\"1.0\" encoding=\"utf-8\"?><{element}><app>N1MM</app><timestamp>2024-02-13 20:25:00</timestamp><mycall>M0ABC</mycall>" +
                $"<band>14</band><txfreq>1420000</txfreq><call>{call}</call><mode>USB</mode><snt>59</snt><rcv>57</rcv><sntnr>12</sntnr><ID>n1mm-0001</ID></{element}>";
            try
            {
                Thread.Sleep(300);
                Send(34491, "not xml"); // skipped
                // Logged even though the datagram before it was not XML; its sntnr element ends up
                // in SentNr.
                Send(34491, Contact("contactinfo", "G0NMM"));
                Assert.True(WaitUntil(() => Logged("G0NMM") != null));
                Assert.Equal("20m", Logged("G0NMM")["Band"]);
                Assert.Equal("12", Logged("G0NMM")["SentNr"].ToString());

                Send(34491, Contact("contactreplace", "G0NMR"));
                // The replace changes the call on the same ID, so the old call must vanish as well
                // as the new one appear.
                Assert.True(WaitUntil(() => Logged("G0NMR") != null && Logged("G0NMM") == null));

                Send(34491, "<?xml version=\"1.0\" encoding=\"utf-8\"?><contactdelete><app>N1MM</app><ID>n1mm-0001</ID></contactdelete>");
                Assert.True(WaitUntil(() => Logged("G0NMR") == null));
            }
            finally
            {
                cancel.Cancel();
            }
        }
    }
}
