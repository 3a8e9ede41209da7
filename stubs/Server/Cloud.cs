using System.Net;

namespace StandIn
{
    public static class Cloud
    {
        public static bool Handle(HttpListenerContext ctx) => false; // written by its issue
    }
}
