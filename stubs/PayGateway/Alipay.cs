// The Alipay side of the gateway stand-in (see Program.cs).
using System.Collections.Generic;
using System.Net;

namespace PayGatewayStandIn
{
    static partial class Program
    {
        static void LoadAlipay(string[] f) { }

        static bool HandleAlipay(HttpListenerContext ctx, string path, string body, ref string answer, ref string type, ref int status)
        {
            return false;
        }
    }
}
