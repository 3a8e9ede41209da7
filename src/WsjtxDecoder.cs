/*
 * Listens for UDP datagrams on port 2237 and passes each one to DecodeMessage, which reads the
 * text after the first 52 bytes.
 */
using System.Net.Sockets;
using System.Net;
using System.Text;

public class WsjtxDecoder
{

    private const int RECEIVE_BUFFER_SIZE = 1024;
    private UdpClient client;
    private IPEndPoint endPoint;
    private byte[] receiveBuffer;

    public WsjtxDecoder()
    {
        // The constructor binds port 2237, so it throws if another socket already holds that port.
        client = new UdpClient(2237);
        endPoint = new IPEndPoint(IPAddress.Any, 2237);
        receiveBuffer = new byte[RECEIVE_BUFFER_SIZE];
    }


    public void StartListening()
    {
        // Blocks the calling thread forever. Receive overwrites endPoint with each sender's
        // address, and any exception is swallowed so the loop keeps listening.
        while (true)
        {
            try
            {
                byte[] bytesReceived = client.Receive(ref endPoint);
                DecodeMessage(bytesReceived);
            }
            catch (Exception)
            {
            }
        }
    }



    private string DecodeMessage(byte[] bytes)
    {

        string decodedMessage = Encoding.ASCII.GetString(bytes, 52, bytes.Length - 52);
        return "";
    }


}
