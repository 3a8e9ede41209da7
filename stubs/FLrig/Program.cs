// Stand-in for FLrig: an XML-RPC server on 127.0.0.1:12345 holding one rig's state (VFO A, mode, power, PTT) that the rig.* calls read and set.
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace StandIn;

static class FLrig
{
    static double freq = 7074000;
    static string mode = "USB";
    static int power = 100;
    static int ptt = 0;

    static void Main()
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:12345/");
        listener.Start();
        Console.WriteLine("FLrig stand-in listening on 127.0.0.1:12345");
        while (true)
        {
            var ctx = listener.GetContext();
            string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
            byte[] reply = Encoding.UTF8.GetBytes(Answer(body));
            ctx.Response.ContentType = "text/xml";
            ctx.Response.ContentLength64 = reply.Length;
            ctx.Response.OutputStream.Write(reply, 0, reply.Length);
            ctx.Response.Close();
        }
    }

    /// <summary>
    /// Runs one methodCall. Each returned value sits on its own line: strings untyped, integers as i4.
    /// </summary>
    static string Answer(string body)
    {
        XElement call;
        try { call = XElement.Parse(body); }
        catch (Exception) { return Fault("malformed request"); }
        string method = (string?)call.Element("methodName") ?? "";
        string arg = call.Descendants("value").FirstOrDefault()?.Value.Trim() ?? "";
        // Only these seven calls are answered. rig.set_ptt and FLrig's other calls get a fault
        // here, so ptt never changes and rig.get_ptt always gives 0, unlike FLrig, which keys the
        // rig.
        switch (method)
        {
            case "rig.get_xcvr": return Value("FLrig Stand-in");
            case "rig.get_vfo": return Value(((long)freq).ToString());
            case "rig.get_mode": return Value(mode);
            case "rig.get_power": return Value($"<i4>{power}</i4>");
            case "rig.get_ptt": return Value($"<i4>{ptt}</i4>");
            case "rig.set_vfoA":
                if (!double.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double f))
                    return Fault("bad frequency " + arg);
                freq = f;
                Console.WriteLine($"set_vfoA {(long)freq}");
                return Value("");
            case "rig.set_modeA":
                mode = arg;
                Console.WriteLine($"set_modeA {mode}");
                return Value("");
            default:
                return Fault("unknown method " + method);
        }
    }

    static string Value(string v) =>
        "<?xml version=\"1.0\"?>\n<methodResponse><params><param>\n\t<value>" + v + "</value>\n</param></params></methodResponse>\n";

    static string Fault(string message) =>
        "<?xml version=\"1.0\"?>\n<methodResponse><fault>\n\t<value><struct><member><name>faultString</name><value>" + System.Security.SecurityElement.Escape(message) + "</value></member></struct></value>\n</fault></methodResponse>\n";
}
