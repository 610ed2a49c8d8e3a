// Stand-in for the integration server, the Afterpay gateway and the update site: one HttpListener on
// 127.0.0.1 that keeps its state in memory and computes every answer from what it was sent.
// This file: HTTP plumbing, routing, pairing, the update site, the Afterpay gateway and Main.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mivolin.Stubs
{
    public partial class StandInServer : IDisposable
    {
        private readonly object _lock = new object();
        private readonly Random _random = new Random();
        private readonly Dictionary<string, string> _keys = new Dictionary<string, string>();
        private readonly List<NameValueCollection> _telemetryHeaders = new List<NameValueCollection>();
        private readonly Dictionary<string, long> _orderAmountLeft = new Dictionary<string, long>();
        private readonly HashSet<string> _usedPreApprovalCodes = new HashSet<string>();
        private HttpListener _listener;

        public StandInServer(int port)
        {
            Port = port != 0 ? port : FreePort();
            LatestVersion = "1.0.0.0";
            Include = new List<string> { "*:*" };
            Exclude = new List<string>();
        }

        public int Port { get; private set; }

        public string BaseUrl
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        public string AfterpayUrl
        {
            get { return BaseUrl + "afterpay/"; }
        }

        public string LatestVersion { get; set; }

        // Update-site lists, entries "mid:tid" ("*" allowed).
        public List<string> Include { get; set; }

        public List<string> Exclude { get; set; }

        // A copy of the headers of every update-site request so far.
        public List<NameValueCollection> TelemetryHeaders
        {
            get { lock (_lock) { return new List<NameValueCollection>(_telemetryHeaders); } }
        }

        // Where each request line is printed; null prints nothing.
        public TextWriter Log { get; set; }

        public void Start()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            _listener = listener;
            new Thread(() => Listen(listener)) { IsBackground = true, Name = "stand-in server" }.Start();
        }

        public void Stop()
        {
            var listener = _listener;
            _listener = null;
            if (listener != null)
            {
                listener.Close();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        private void Listen(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(state => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            Reply reply;
            try
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                // Empty segments are dropped, so repeated slashes ("afterpay//purchase") collapse.
                var query = request.RawUrl.IndexOf('?');
                var segments = (query < 0 ? request.RawUrl : request.RawUrl.Substring(0, query)).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
                lock (_lock)
                {
                    reply = Route(request.HttpMethod, segments, query < 0 ? "" : request.RawUrl.Substring(query + 1), body, request.Headers);
                }
            }
            catch (Exception e)
            {
                reply = Reply.Text(500, e.ToString());
            }
            Print("{0} {1} -> {2}", request.HttpMethod, request.RawUrl, reply.Status);
            try
            {
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = reply.ContentType;
                context.Response.ContentLength64 = reply.Body.Length;
                context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private void Print(string format, params object[] args)
        {
            var log = Log;
            if (log != null)
            {
                log.WriteLine(format, args);
            }
        }

        private Reply Route(string method, string[] segments, string query, string body, NameValueCollection headers)
        {
            if (segments.Length > 0 && segments[0] == "updates")
            {
                return UpdateSite(segments, headers);
            }
            if (segments.Length == 2 && segments[0] == "afterpay" && method == "POST")
            {
                return Afterpay(segments[1], body, headers);
            }
            if (segments.Length < 3 || segments[0] != "terminals")
            {
                return Reply.Text(404, "Nothing here");
            }
            var terminal = segments[1] + "/" + segments[2];
            var rest = segments.Skip(3).ToArray();
            // Query string and urlencoded form read as one set of fields, the query first.
            var fields = new NameValueCollection();
            ParseForm(query, fields);
            if (method == "POST")
            {
                ParseForm(body, fields);
            }
            if (method == "GET" && rest.Length == 1 && rest[0] == "key")
            {
                var key = _random.Next().ToString("x8") + _random.Next().ToString("x8");
                _keys[terminal] = key;
                Print("Paired {0} with POS '{1}'", terminal, fields["posname"]);
                return Reply.Xml(new XElement("pairing", new XElement("result", key)));
            }
            if (!Paired(terminal, fields["key"]))
            {
                return Reply.Text(403, "Key not valid for terminal " + terminal);
            }
            return Terminal(method, segments[1], segments[2], rest, fields);
        }

        private bool Paired(string terminal, string key)
        {
            string known;
            return _keys.TryGetValue(terminal, out known) && key == known;
        }

        private static void ParseForm(string text, NameValueCollection into)
        {
            foreach (var pair in (text ?? "").Split('&'))
            {
                var equals = pair.IndexOf('=');
                var name = Decode(equals < 0 ? pair : pair.Substring(0, equals));
                if (name.Length > 0 && into[name] == null)
                {
                    into[name] = Decode(equals < 0 ? "" : pair.Substring(equals + 1));
                }
            }
        }

        private static string Decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        // Stable 64-bit FNV-1a hash, for numbers derived from ids.
        internal static ulong Hash(string text)
        {
            ulong hash = 14695981039346656037;
            foreach (var c in text ?? "")
            {
                hash = (hash ^ c) * 1099511628211;
            }
            return hash;
        }

        internal static string Money(long cents)
        {
            return (cents < 0 ? "-$" : "$") + (Math.Abs(cents) / 100) + "." + (Math.Abs(cents) % 100).ToString("D2");
        }

        private Reply UpdateSite(string[] segments, NameValueCollection headers)
        {
            var copy = new NameValueCollection(headers);
            _telemetryHeaders.Add(copy);
            Print("  headers: {0}", string.Join("; ", copy.AllKeys.Select(name => name + ": " + copy[name])));
            var file = segments.Length == 2 ? segments[1] : "";
            if (file == "version.txt")
            {
                return Reply.Text(200, LatestVersion);
            }
            if (file == "selectiveupdate.xml")
            {
                return Reply.Xml(new XElement("selectiveupdate", PosList("include", Include), PosList("exclude", Exclude)));
            }
            if (file.EndsWith(".msi") && file.Length > 4)
            {
                return new Reply(200, "application/octet-stream", "stand-in installer " + file.Substring(0, file.Length - 4));
            }
            return Reply.Text(404, "No such file on the update site");
        }

        private static XElement PosList(string name, IEnumerable<string> entries)
        {
            return new XElement(name, (entries ?? new string[0]).Select(entry =>
            {
                var parts = entry.Split(new[] { ':' }, 2);
                return new XElement("pos", new XAttribute("mid", parts[0]), new XAttribute("tid", parts.Length > 1 ? parts[1] : "*"));
            }));
        }

        private Reply Afterpay(string operation, string body, NameValueCollection headers)
        {
            if (!Paired(headers["Mivolin-Mid"] + "/" + headers["Mivolin-Tid"], headers["Mivolin-Integration-Key"]))
            {
                return AfterpayError(403, "Integration key not paired with this merchant and terminal");
            }
            JObject json;
            long amount;
            try
            {
                json = JObject.Parse(body);
                amount = (long?)json["amountInCents"] ?? 0;
            }
            catch (Exception e)
            {
                return AfterpayError(400, "Body not understood: " + e.Message);
            }
            var code = (string)json["preApprovalCode"] ?? "";
            var orderId = (string)json["orderId"] ?? "";
            if (amount <= 0)
            {
                return AfterpayError(400, "amountInCents must be more than 0");
            }
            if (operation == "purchase")
            {
                if (code.Length < 8 || !code.All(char.IsDigit))
                {
                    return AfterpayError(400, "Pre-approval code '" + code + "' is not 8 or more digits");
                }
                if (!_usedPreApprovalCodes.Add(code))
                {
                    return AfterpayError(400, "Pre-approval code '" + code + "' was used before");
                }
                orderId = "AP" + (_orderAmountLeft.Count + 1).ToString("D8");
                _orderAmountLeft[orderId] = amount;
            }
            else if (operation == "refund")
            {
                long left;
                if (!_orderAmountLeft.TryGetValue(orderId, out left))
                {
                    return AfterpayError(404, "Order '" + orderId + "' is not known");
                }
                if (amount > left)
                {
                    return AfterpayError(400, "Refund of " + Money(amount) + " is more than the " + Money(left) + " left on order " + orderId);
                }
                _orderAmountLeft[orderId] = left - amount;
            }
            else
            {
                return AfterpayError(404, "No such operation: " + operation);
            }
            var reference = "AR" + (Hash(operation + ":" + json["requestId"]) % 10000000000).ToString("D10");
            var receipt = string.Join("\n", "Afterpay", operation.ToUpperInvariant(), "AMOUNT " + Money(amount), "ORDER " + orderId, "REF " + reference, "APPROVED");
            var extraData = "orderId=" + orderId + ";requestId=" + json["requestId"] + ";merchantReference=" + json["merchantReference"];
            return Reply.Json(200, operation == "purchase" ? (object)new { orderId, receipt, referenceNumber = reference, extraData } : new { receipt, referenceNumber = reference, extraData });
        }

        private static Reply AfterpayError(int status, string message)
        {
            return Reply.Json(status, new { errorMessage = message });
        }

        public static void Main(string[] args)
        {
            int port;
            var options = args.Skip(1).Where((arg, i) => i % 2 == 0).ToList();
            if (args.Length % 2 == 0 || !int.TryParse(args[0], out port) || options.Any(o => o != "--version" && o != "--include" && o != "--exclude"))
            {
                Console.Error.WriteLine("usage: Mivolin.Stubs.exe PORT [--version V] [--include mid:tid]... [--exclude mid:tid]...");
                Environment.Exit(2);
                return;
            }
            var server = new StandInServer(port) { Log = Console.Out };
            Func<string, List<string>> values = name => args.Skip(1).Where((arg, i) => i % 2 == 1 && args[i] == name).ToList();
            server.LatestVersion = values("--version").LastOrDefault() ?? server.LatestVersion;
            server.Include = values("--include").Count > 0 ? values("--include") : server.Include;
            server.Exclude = values("--exclude");
            server.Start();
            Console.WriteLine("Stand-in server at {0} (Afterpay {1}, updates {0}updates/: version {2}, include {3}, exclude {4})",
                server.BaseUrl, server.AfterpayUrl, server.LatestVersion, string.Join(" ", server.Include), string.Join(" ", server.Exclude));
            Thread.Sleep(Timeout.Infinite);
        }
    }

    internal class Reply
    {
        public readonly int Status;
        public readonly string ContentType;
        public readonly byte[] Body;

        public Reply(int status, string contentType, string body)
        {
            Status = status;
            ContentType = contentType;
            Body = Encoding.UTF8.GetBytes(body);
        }

        public static Reply Text(int status, string text)
        {
            return new Reply(status, "text/plain; charset=utf-8", text);
        }

        public static Reply Json(int status, object json)
        {
            return new Reply(status, "application/json; charset=utf-8", JsonConvert.SerializeObject(json));
        }

        public static Reply Xml(XElement xml)
        {
            return new Reply(200, "application/xml; charset=utf-8", xml.ToString(SaveOptions.DisableFormatting));
        }
    }
}
