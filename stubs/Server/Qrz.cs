using System.Net;

namespace StandIn
{
    public static class Qrz
    {
        public static string User = "qrz_user", Password = "qrz_password";
        public static bool Handle(HttpListenerContext ctx) => false; // written by its issue
    }
}
