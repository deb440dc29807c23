// STAND-IN SERVICE: replaces the remote licence, update and feedback services with one small local
// HTTP program (default http://127.0.0.1:8731/, the address the hosts' .exe.config name).
//   /license   answers every licence call (ActivateTrial, Register, Validate, DeactivateLicense)
//              with a well-formed SOAP refusal, Status AccessDenied. It never answers Success and
//              never sends a signature.
//   /update    answers getLatestVersion from manifest.txt beside the program (stable, beta, file).
//   /feedback  appends each submitFeedback call's fields to feedback.txt and answers a receipt.
//   /download/ serves the file the manifest names: a harmless text file.
// Usage: mono BatteryBar.LocalService.exe [port] [folder]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace BatteryBar.LocalService
{
    public sealed class LocalService : IDisposable
    {
        private const string SoapEnvelope = "http://schemas.xmlsoap.org/soap/envelope/";
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;
        private readonly object _feedbackLock = new object();

        public LocalService(int port, string folder)
        {
            _folder = folder;
            Address = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Address);
        }

        public string Address { get; private set; }

        public string FeedbackFile { get { return Path.Combine(_folder, "feedback.txt"); } }

        public string ManifestFile { get { return Path.Combine(_folder, "manifest.txt"); } }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8731;
            string folder = args.Length > 1 ? args[1] : AppDomain.CurrentDomain.BaseDirectory;
            using (LocalService service = new LocalService(port, folder))
            {
                service.Start();
                Console.WriteLine("Listening on " + service.Address + " (folder " + folder + "); Ctrl+C stops.");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            if (context.Request.HttpMethod == "GET" && path.StartsWith("/download/"))
            {
                string file = Manifest()["file"];
                if (Path.GetFileName(path) != file)
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                Write(context, "text/plain", "BatteryBar update " + Manifest()["stable"] + ": a stand-in download, nothing to install.\n");
                return;
            }

            XmlDocument request = new XmlDocument();
            request.Load(context.Request.InputStream);
            XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
            ns.AddNamespace("soap", SoapEnvelope);
            XmlElement call = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/*[1]", ns);
            string result;
            switch (call.LocalName)
            {
                case "ActivateTrial":
                case "Register":
                case "Validate":
                    result = "<return><Status xsi:type=\"xsd:string\">AccessDenied</Status><Username xsi:nil=\"true\"/><Signature xsi:nil=\"true\"/><Expiration xsi:nil=\"true\"/></return>";
                    break;
                case "DeactivateLicense":
                    result = "<return xsi:type=\"xsd:string\">AccessDenied</return>";
                    break;
                case "getLatestVersion":
                    Dictionary<string, string> manifest = Manifest();
                    result = "<return><StableVersion xsi:type=\"xsd:string\">" + manifest["stable"] + "</StableVersion><BetaVersion xsi:type=\"xsd:string\">" + manifest["beta"]
                        + "</BetaVersion><StableDownloadUrl xsi:type=\"xsd:string\">" + manifest["file"] + "</StableDownloadUrl><BetaDownloadUrl xsi:type=\"xsd:string\">" + manifest["file"] + "</BetaDownloadUrl></return>";
                    break;
                case "submitFeedback":
                    result = "<return xsi:type=\"xsd:string\">" + SecurityElement.Escape(StoreFeedback(call)) + "</return>";
                    break;
                default:
                    context.Response.StatusCode = 400;
                    return;
            }
            Write(context, "text/xml; charset=utf-8",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapEnvelope + "\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">"
                + "<soap:Body soap:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\"><tns:" + call.LocalName + "Response xmlns:tns=\"" + call.NamespaceURI + "\">"
                + result + "</tns:" + call.LocalName + "Response></soap:Body></soap:Envelope>");
        }

        private string StoreFeedback(XmlElement call)
        {
            StringBuilder entry = new StringBuilder("----" + Environment.NewLine);
            foreach (XmlNode field in call.ChildNodes)
            {
                if (field is XmlElement)
                    entry.Append(field.LocalName).Append(": ").AppendLine(field.InnerText);
            }
            lock (_feedbackLock)
            {
                File.AppendAllText(FeedbackFile, entry.ToString());
                int count = 0;
                foreach (string line in File.ReadAllLines(FeedbackFile))
                {
                    if (line == "----")
                        count++;
                }
                return "Feedback received, number " + count;
            }
        }

        private Dictionary<string, string> Manifest()
        {
            Dictionary<string, string> values = new Dictionary<string, string> { { "stable", "0.0" }, { "beta", "0.0" }, { "file", string.Empty } };
            foreach (string line in File.ReadAllLines(ManifestFile))
            {
                int equals = line.IndexOf('=');
                if (!line.StartsWith("#") && equals > 0)
                    values[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
            return values;
        }

        private static void Write(HttpListenerContext context, string type, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            context.Response.ContentType = type;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
