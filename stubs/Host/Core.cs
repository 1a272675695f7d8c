// Stand-in for the host program's core pieces the module uses: settings, SQL helper, extension
// methods, base form and control, messages, the user session, credentials and icons.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Dapper;
using Gizmox.WebGUI.Common.Resources;
using GalmelioDal;
using MySqlConnector;
using ServiceStack.Text;
using Swf = System.Windows.Forms;

namespace MilaLia.Core.Shared
{
    /// <summary>The program's settings, read from a JSON file (see config/).</summary>
    public class AppSettings
    {
        public string ConnectionString { get; set; }
        public string SchoolCode { get; set; }
        public string SchoolName { get; set; }
        public int AnoLectivo { get; set; }
        public string UserName { get; set; }
        public string ListenUrl { get; set; }
        public string DirectoryUrl { get; set; }
        /// <summary>Students put in an empty database (file under db/).</summary>
        public string SeedFile { get; set; } = "seed.sql";
        public Dictionary<string, string> ApiKeys { get; set; }

        public static AppSettings Current { get; set; }

        public static AppSettings Load(string path) => Current = JsonSerializer.DeserializeFromString<AppSettings>(File.ReadAllText(path));
    }
}

namespace MilaLia.Core
{
    public static class SQL
    {
        /// <summary>
        /// Runs a query on the database and returns its rows. SQL Server's CONVERT(DATETIME, x, 105)
        /// is read as a cast to DATETIME, which MariaDB runs.
        /// </summary>
        public static DataTable Q(BdItem bd, string sql, params IDbDataParameter[] parameters)
        {
            sql = Regex.Replace(sql, @"CONVERT\(\s*DATETIME\s*,\s*(@\w+)\s*,\s*105\s*\)", "CAST($1 AS DATETIME)", RegexOptions.IgnoreCase);
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
            using (var cmd = db.CreateCommand())
            {
                cmd.CommandText = sql;
                foreach (var p in parameters) cmd.Parameters.Add(p);
                var t = new DataTable();
                using (var r = cmd.ExecuteReader()) t.Load(r);
                return t;
            }
        }

        public static IDbDataParameter Parameter(string name, object value) => new MySqlParameter("@" + name, value);
    }
}

namespace MilaLia.Core.Extensions
{
    public static class DateExt
    {
        /// <summary>Whether the day falls between the two days, both included.</summary>
        public static bool IsBetween(this DateTime d, DateTime start, DateTime end) => d.Date >= start.Date && d.Date <= end.Date;

        public static string To_ddmmyyyyhhmmss(this DateTime d) => d.ToString("dd-MM-yyyy HH:mm:ss");

        public static string To_ddmmyyyyhhmmss(this DateTime? d, string whenNull) => d.HasValue ? d.Value.To_ddmmyyyyhhmmss() : whenNull;
    }

    public static class StringExt
    {
        public static string StripAccents(string s) =>
            new string(s.Normalize(NormalizationForm.FormD).Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray()).Normalize(NormalizationForm.FormC);
    }
}

namespace MilaLia.Core.Web
{
    public class FormBase : Gizmox.WebGUI.Forms.Form { }

    public class UserControlBase : Gizmox.WebGUI.Forms.UserControl { }
}

namespace EnsinoBasico
{
    /// <summary>Messages to the user. Show, Ask and AskDate are the dialogs; the program sets them at start.</summary>
    public static class MyMsg
    {
        public static Action<string> Show = text => Swf.MessageBox.Show(text);
        public static Func<string, bool> Ask = question => Swf.MessageBox.Show(question, "", Swf.MessageBoxButtons.YesNo) == Swf.DialogResult.Yes;
        public static Func<string> AskDate = AskDateDialog;

        public static void W(string text) => Show(text);

        public static void YN(string question, Action yes, Action no = null)
        {
            if (Ask(question)) yes();
            else no?.Invoke();
        }

        /// <summary>Asks for a date and hands it on as short-date text; nothing happens when cancelled.</summary>
        public static void Date(Action<string> then)
        {
            var d = AskDate();
            if (d != null) then(d);
        }

        static string AskDateDialog()
        {
            using (var f = new Swf.Form { Text = "Data", Width = 240, Height = 110 })
            {
                var picker = new Swf.DateTimePicker { Format = Swf.DateTimePickerFormat.Short, Left = 10, Top = 10, Width = 120 };
                var ok = new Swf.Button { Text = "OK", Left = 140, Top = 10, DialogResult = Swf.DialogResult.OK };
                f.Controls.Add(picker);
                f.Controls.Add(ok);
                f.AcceptButton = ok;
                return f.ShowDialog() == Swf.DialogResult.OK ? picker.Value.ToShortDateString() : null;
            }
        }
    }

    public class Session
    {
        public class AnoLectivoInfo { public int Inteiro { get; set; } }
        public class UserInfo { public string Username { get; set; } }
        public AnoLectivoInfo AnoLectivo { get; set; }
        public UserInfo User { get; set; }
    }

    public static class SessionHelper
    {
        public static Session GetFromSession() => new Session
        {
            AnoLectivo = new Session.AnoLectivoInfo { Inteiro = MilaLia.Core.Shared.AppSettings.Current.AnoLectivo },
            User = new Session.UserInfo { Username = MilaLia.Core.Shared.AppSettings.Current.UserName }
        };
    }
}

namespace galnevex.Services.CredentialManager
{
    public class ApiKeyKeys
    {
        public string Id { get; }
        ApiKeyKeys(string id) { Id = id; }
        public static readonly ApiKeyKeys STUDENTSENDER_PARTNER_API = new ApiKeyKeys("STUDENTSENDER_PARTNER_API"), STUDENTSENDER_APOIO_API = new ApiKeyKeys("STUDENTSENDER_APOIO_API");
    }

    public class ApiKey { public string Key { get; set; } }

    public static class Service
    {
        /// <summary>The key of that id in the program's settings, or null.</summary>
        public static ApiKey GetApiKey(string id) =>
            MilaLia.Core.Shared.AppSettings.Current.ApiKeys != null && MilaLia.Core.Shared.AppSettings.Current.ApiKeys.TryGetValue(id, out var k) ? new ApiKey { Key = k } : null;
    }
}

namespace GalmelioAlunos.EmbeddedResources
{
    public enum MyResourcesIcons { btnDeleteRed_nh, Warning, Delete }

    /// <summary>The program's icons; blank placeholders here.</summary>
    public static class MyResources
    {
        public static AssemblyResourceHandle GetIcon(MyResourcesIcons icon) => new AssemblyResourceHandle(icon.ToString(), new Bitmap(16, 16));
    }
}
