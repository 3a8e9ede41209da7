using System.Net;

namespace StandIn
{
    public static class Cluster
    {
        public static void Start(int port) { } // written by its issue
        public static void Stop() { }
        public static bool HandleXml(HttpListenerContext ctx) => false;
    }
}
