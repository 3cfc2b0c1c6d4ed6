// Stand-in for the licence and call-home server at Urls.Licenses_Url (set by a Licenses_Url= line
// in DATADIR/paths.txt). Listens on 127.0.0.1 only, at the port given (default 8765); refuses
// every licence key asked at ".../token", takes each call-home message at ".../callhome" and
// prints it.
using System;
using System.IO;
using System.Net;
using System.Text;

class Program
{
    static void Main(string[] args)
    {
        var port = args.Length > 0 ? args[0] : "8765";
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Licence server stand-in listening on http://127.0.0.1:" + port + "/");
        while (true)
        {
            var context = listener.GetContext();
            var body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            var path = context.Request.Url.AbsolutePath;
            string answer;
            if (path.EndsWith("/token"))
            {
                context.Response.StatusCode = 403;
                answer = "{\"Error\":\"The license key is not valid.\"}";
                Console.WriteLine("Refused licence key request " + body);
            }
            else if (path.EndsWith("/callhome"))
            {
                answer = "{}";
                Console.WriteLine("Call-home " + body);
            }
            else
            {
                context.Response.StatusCode = 404;
                answer = "{}";
            }
            Console.Out.Flush();
            var bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
