// Stand-in for the three outside servers: the licence server, the Youzign API and the animation
// packs host.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace Servers
{
    /// <summary>
    /// One HttpListener on 127.0.0.1; the first path segment names the original host, answers come
    /// from the request and the data folder.
    /// </summary>
    public class Server : IDisposable
    {
        public int Port;
        HttpListener _listener;
        string _data;

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        class Account
        {
            public string Key, Token, DisplayName, Description, Avatar;
            public List<DesignData> Designs;
        }

        class DesignData
        {
            public int Id;
            public string Slug, Title, Date, Status, Link, Image;
        }

        public static Server Start(int port, string dataDir)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var server = new Server { Port = port, _data = dataDir, _listener = new HttpListener() };
            server._listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server._listener.Start();
            Task.Run(server.Loop);
            return server;
        }

        public void Stop()
        {
            _listener.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        async Task Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            var path = req.Url.AbsolutePath;
            int code = 404;
            string type = "text/plain";
            byte[] body = Encoding.UTF8.GetBytes("Not found");
            try
            {
                var slash = path.IndexOf('/', 1);
                var host = slash < 0 ? path.Substring(1) : path.Substring(1, slash - 1);
                var rest = slash < 0 ? "/" : path.Substring(slash);
                var form = HttpUtility.ParseQueryString(req.HttpMethod == "POST" ? new StreamReader(req.InputStream).ReadToEnd() : "");
                var answer = req.HttpMethod == "POST" ? Post(host, rest, form) : req.HttpMethod == "GET" ? Get(host, rest) : null;
                if (answer != null)
                {
                    code = 200;
                    body = answer.Value.Body;
                    type = answer.Value.Type;
                }
            }
            catch (Exception e)
            {
                code = 500;
                body = Encoding.UTF8.GetBytes(e.Message);
            }
            Console.WriteLine(req.HttpMethod + " " + path + " -> " + code);
            ctx.Response.StatusCode = code;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        static (byte[] Body, string Type)? Json(object value)
        {
            return (JsonSerializer.SerializeToUtf8Bytes(value, Options), "application/json");
        }

        (byte[] Body, string Type)? Post(string host, string path, NameValueCollection form)
        {
            if (host == "account.licensing.example" && (path == "/in/softsale/api/activate" || path == "/in/softsale/api/check-license"))
            {
                var key = form["key"];
                return Json(new
                {
                    code = "error",
                    message = string.IsNullOrEmpty(key) ? "No license key given." : "The key \"" + key + "\" is not a valid license key."
                });
            }
            if (host != "www.youzign.com" || (path != "/api/" && path != "/api/designs/" && path != "/api/profile/"))
                return null;
            var accounts = JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(Path.Combine(_data, "youzign", "accounts.json")), Options);
            var account = accounts.FirstOrDefault(a => a.Key == form["key"]);
            if (account == null)
                return Json(new { error = "Invalid API key." });
            if (account.Token != form["token"])
                return Json(new { error = "Invalid token." });
            if (path == "/api/")
                return Json(new { authenticated = 1 });
            if (path == "/api/profile/")
                return Json(new { display_name = account.DisplayName, description = account.Description, avatar_url = ImageUrl(account.Avatar) });
            int.TryParse(form["page"], out var page);
            int.TryParse(form["per_page"], out var perPage);
            var designs = page < 1 || perPage < 1 ? new List<DesignData>() : account.Designs.Skip((page - 1) * perPage).Take(perPage);
            return Json(designs.Select(d =>
            {
                var png = File.ReadAllBytes(Path.Combine(_data, "youzign", "images", d.Image));
                return new
                {
                    id = d.Id, slug = d.Slug, title = d.Title, date = d.Date, status = d.Status, link = d.Link,
                    image_src = new object[] { ImageUrl(d.Image), BigEndian(png, 16), BigEndian(png, 20), true }
                };
            }));
        }

        static string ImageUrl(string file)
        {
            return "https://www.youzign.com/images/" + file;
        }

        static int BigEndian(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }

        (byte[] Body, string Type)? Get(string host, string path)
        {
            var parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (host == "www.youzign.com" && parts.Length == 2 && parts[0] == "images")
            {
                var file = Path.Combine(_data, "youzign", "images", parts[1]);
                return File.Exists(file) ? (File.ReadAllBytes(file), "image/png") : null;
            }
            if (host != "packs.example" || parts.Length < 2 || parts[0] != "packs")
                return null;
            var packs = Path.Combine(_data, "packs");
            if (parts.Length == 3 && parts[2] == "version")
            {
                var file = Path.Combine(packs, parts[1] + ".version");
                return File.Exists(file) ? (Encoding.UTF8.GetBytes(File.ReadAllText(file).Trim()), "text/plain") : null;
            }
            var dir = Path.Combine(packs, parts[1]);
            if (parts.Length != 2 || !Directory.Exists(dir))
                return null;
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                foreach (var file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                    archive.CreateEntryFromFile(file, Path.GetFileName(file));
            }
            return (zip.ToArray(), "application/zip");
        }

        public static void Main(string[] args)
        {
            var port = int.Parse(Environment.GetEnvironmentVariable("SERVERS_PORT") ?? "8095");
            string data = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[i + 1]);
                if (args[i] == "--data")
                    data = args[i + 1];
            }
            if (data == null)
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "Servers", "data")))
                    dir = dir.Parent;
                data = Path.Combine(dir.FullName, "stubs", "Servers", "data");
            }
            var server = Start(port, data);
            Console.WriteLine("servers listening on http://127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
