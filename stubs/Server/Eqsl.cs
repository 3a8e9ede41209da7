using System.Net;

namespace StandIn
{
    public static class Eqsl
    {
        public static string User = "eqsl_user", Password = "eqsl_password";
        public static bool Handle(HttpListenerContext ctx) => false; // written by its issue
    }
}
