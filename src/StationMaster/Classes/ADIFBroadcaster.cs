using System;
using System.Net.Sockets;
using System.Text;

namespace StationMaster.Classes
{
    internal class ADIFBroadcaster
    {

        public static bool send(String message)
        {
            try
            {
                // A stored port of zero or less falls back to 3333; the setting is read twice and
                // cast to int, so a non-integer value throws and send returns false.
                Int32 port = (int)BriveDex.RegistrySettings.GetSetting(BriveDex.RegistrySettings.SettingName.udp_forwarder_port) > 0 ? (int)BriveDex.RegistrySettings.GetSetting(BriveDex.RegistrySettings.SettingName.udp_forwarder_port) : 3333; // send on port 3333 default

                using var client = new UdpClient();
                var data = Encoding.UTF8.GetBytes(message);

                // Sends the UTF-8 message to udp_forwarder_host, by default every host on the local
                // subnet; true only means the datagram was handed off, not that anyone received it.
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
