// Stand-in for the host school-management program: reads its settings, prepares the database,
// serves the endpoint other schools post students to, and opens a window holding Menu.
// `StudentSender.exe directory FILE URL` runs the school-directory stand-in instead.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Dapper;
using GalmelioDal;
using GalmelioDal.IdentOrmModel;
using MilaLia.Core.Shared;
using StudentSender.Directory;
using ServiceStack;
using ServiceStack.Text;
using StudentSender.DTO;
using Swf = System.Windows.Forms;

namespace StudentSender.Host
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length == 3 && args[0] == "directory")
            {
                SchoolDirectory.Start(args[1], args[2]);
                Console.WriteLine("School directory at " + args[2]);
                Thread.Sleep(Timeout.Infinite);
            }
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: StudentSender.exe SETTINGS.json | directory SCHOOLS.json URL");
                return 2;
            }
            AppSettings.Load(args[0]);
            Database.Prepare();
            Endpoint.Start(AppSettings.Current.ListenUrl);
            var window = new Swf.Form { Text = AppSettings.Current.SchoolName, Width = 1020, Height = 540 };
            var menu = new Menu { Dock = Gizmox.WebGUI.Forms.DockStyle.Fill };
            window.Controls.Add(menu);
            window.Shown += (s, e) => menu.Populate();
            Swf.Application.Run(window);
            return 0;
        }
    }

    public static class Database
    {
        /// <summary>Creates the tables that are missing, and a few students when there are none.</summary>
        public static void Prepare()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
            {
                db.Execute(File.ReadAllText(Path.Combine(dir, "db", "schema.sql")));
                if (db.ExecuteScalar<long>("SELECT COUNT(*) FROM IdentAluno") == 0)
                    db.Execute(File.ReadAllText(Path.Combine(dir, "db", AppSettings.Current.SeedFile)));
            }
        }
    }

    /// <summary>A small HTTP server on one address, handing each request to a handler.</summary>
    public static class Http
    {
        public static HttpListener Serve(string url, Func<HttpListenerRequest, string, Tuple<int, object>> handle)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch (Exception) { return; }
                    string body;
                    using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                    Tuple<int, object> answer;
                    try { answer = handle(ctx.Request, body); }
                    catch (Exception e) { answer = Tuple.Create(500, (object)new ResponseX { EntryRegisted = false, Error = e.Message }); }
                    var bytes = Encoding.UTF8.GetBytes(answer.Item2.ToJson());
                    ctx.Response.StatusCode = answer.Item1;
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }
    }

    /// <summary>POST /api/trans/studententry: a student sent by another school, checked against this school's key.</summary>
    public static class Endpoint
    {
        public static HttpListener Start(string url) => Http.Serve(url, (request, body) =>
        {
            if (request.HttpMethod != "POST" || !request.Url.AbsolutePath.TrimEnd('/').Equals("/api/trans/studententry", StringComparison.OrdinalIgnoreCase))
                return Tuple.Create(404, (object)new ResponseX { Error = "Not found" });
            if (string.IsNullOrEmpty(Service.apiKey) || request.Headers["apikey"] != Service.apiKey)
                return Tuple.Create(401, (object)new ResponseX { Error = "Invalid API key" });
            var result = Service.SaveReceivedStudent(JsonSerializer.DeserializeFromString<ReceivedStudent>(body));
            return Tuple.Create(200, (object)new ResponseX { EntryRegisted = result == "OK", Error = result == "OK" ? null : result });
        });
    }
}
