/*
 * Adds two menu actions and form disposal: one sends a fixed ADIF-style contact record as a single
 * ASCII UDP datagram to a local listener, the other starts an external program and reports
 * failures in a message box.
 */
using System.Text;
using System.Net.Sockets;

namespace BriveDex
{
    public partial class Form1 : Form
    {
        private void testToolStripMenuItem_Click_3(object sender, EventArgs e)

        {      
            // Each tag's number is its value's length, so editing a value means updating that
            // count; <eor> ends the record.
            string Qso = "<call:6>dl9xyz<name:6>johnny<qso_date:8>20240213<time_on:6>202000<qso_date_off:8>20240213<time_off:6>202000<freq:8>7.049396<freq_rx:8>7.049396<band:3>40m<band_rx:3>40m<mode:4>mfsk<submode:3>ft4<rst_sent:3>-01<rst_rcvd:3>-09<name:6>johnny<qth:6>munich<cqz:2>14<ituz:2>28<pfx:3>dl9<cont:2>eu<dxcc:3>230<country:17>fed. rep. germany<gridsquare:6>jn57nu<distance:4>1436<a_index:2>10<k_index:4>0.67<sfi:3>208<my_gridsquare:6>io64sr<my_cq_zone:2>14<my_itu_zone:2>27<station_callsign:5>g0abc<operator:5>g0abc<qso_complete:1>y<eor>";

            UdpClient client = new UdpClient();
            // Connect only fixes the default destination; Send raises no error when nothing
            // listens on port 2333.
            client.Connect("127.0.0.1", 2333);
            Byte[] sendBytes = Encoding.ASCII.GetBytes(Qso);
            client.Send(sendBytes, sendBytes.Length);
            client.Close();
        }


        private void varAVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                launchApp(@"C:\varac\varac.exe", @"C:\varac\");

            }
            catch (Exception er)
            {
                // Every exception lands here, so this title appears even for failures other than a
                // missing file.
                MessageBox.Show(er.Message, "Application Not Found");
            }
        }






        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on explicit disposal, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
