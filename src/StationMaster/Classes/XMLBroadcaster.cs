using System;
using System.Net.Sockets;
using System.Text;

namespace StationMaster.Classes
{
    internal class XMLBroadcaster
    {

        public static bool send(String message)
        {
            try
            {
                // Same as ADIFBroadcaster, on the XML forwarder port (4444 default).
                Int32 port = (int)BriveDex.RegistrySettings.GetSetting(BriveDex.RegistrySettings.SettingName.xml_forwarder_port) > 0 ? (int)BriveDex.RegistrySettings.GetSetting(BriveDex.RegistrySettings.SettingName.xml_forwarder_port) : 4444;

                using var client = new UdpClient();
                var data = Encoding.UTF8.GetBytes(message);

                client.Send(data, data.Length, (BriveDex.RegistrySettings.GetSetting(BriveDex.RegistrySettings.SettingName.udp_forwarder_host) ?? "255.255.255.255").ToString(), port);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
