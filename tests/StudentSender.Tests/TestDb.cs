/*
 * Base class for database-backed tests: each constructor resets the settings, drops and rebuilds
 * the school tables, and sends user prompts into lists the test can inspect. The directory and
 * endpoint listeners start only once per process, guarded by a static flag, and stay up across
 * tests. Helpers run SQL through the same connection factory and reach non-public form members by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Dapper;
using EnsinoBasico;
using GalmelioDal;
using MilaLia.Core.Shared;
using StudentSender.Directory;
using StudentSender.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StudentSender.Tests
{
    /// <summary>
    /// One school (database escola_test, made by scripts/db-start) that also serves the endpoint on
    /// 127.0.0.1:8201, and a directory on 8200 listing it; each test starts from the seed data.
    /// </summary>
    public abstract class TestDb
    {
        public const string SelfUrl = "http://127.0.0.1:8201/Inicial.wgx";
        /// <summary>
        /// Static, so it is shared by every test instance; it has no locking, which relies on test
        /// parallelization being disabled above.
        /// </summary>
        static bool started;
        protected readonly List<string> Messages = new List<string>();
        protected readonly List<string> Questions = new List<string>();
        /// <summary>
        /// Every MyMsg.Ask call returns this value; a test sets it to false to decline
        /// confirmations.
        /// </summary>
        protected bool Answer = true;

        protected TestDb()
        {
            // Assigned anew in every test, so settings a test changes don't carry into the next.
            AppSettings.Current = new AppSettings
            {
                ConnectionString = "Server=127.0.0.1;Port=3306;Database=escola_test;User ID=sender;Password=sender;",
                SchoolCode = "200001", SchoolName = "Escola de Teste", AnoLectivo = 2026, UserName = "tester",
                DirectoryUrl = "http://127.0.0.1:8200/api/appurl/search/",
                ApiKeys = new Dictionary<string, string> { { "STUDENTSENDER_PARTNER_API", "test-key" } }
            };
            // DROP TABLE IF EXISTS also works on a first run when no tables exist yet, so
            // Database.Prepare always starts from none.
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
                foreach (var t in new[] { "IdentAluno", "PaisEmissorDocumento", "Matricula", "Habilitacao", "Percurso", "TransferenciaAluno", "SendedStudent", "ReceivedStudent" })
                    db.Execute("DROP TABLE IF EXISTS " + t);
            Database.Prepare();
            if (!started)
            {
                var file = Path.GetTempFileName();
                // Lists this school at SelfUrl, so lookups for 200001 reach the endpoint started
                // below, plus two other schools.
                File.WriteAllText(file, "[{\"CodMISI\":\"200001\",\"SchoolName\":\"Escola de Teste\",\"App\":\"4\",\"URL\":\"" + SelfUrl + "\"},"
                    + "{\"CodMISI\":\"200002\",\"SchoolName\":\"Escola Básica do Mar\",\"App\":\"4\",\"URL\":\"http://127.0.0.1:9/Inicial.wgx\"},"
                    + "{\"CodMISI\":\"200003\",\"SchoolName\":\"Escola do Mar Alto\",\"App\":\"7\",\"URL\":\"http://127.0.0.1:9/\"}]");
                SchoolDirectory.Start(file, "http://127.0.0.1:8200/");
                Endpoint.Start("http://127.0.0.1:8201/");
                started = true;
            }
            MyMsg.Show = Messages.Add;
            MyMsg.Ask = q => { Questions.Add(q); return Answer; };
            // A fixed date keeps date prompts repeatable, although the text still follows the
            // current culture.
            MyMsg.AskDate = () => new DateTime(2027, 1, 15).ToShortDateString();
        }

        /// <summary>
        /// Opens and disposes a fresh connection per call and returns the first column of the first
        /// row, converted by Dapper.
        /// </summary>
        protected static T Scalar<T>(string sql, object args = null)
        {
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection()) return db.ExecuteScalar<T>(sql, args);
        }

        protected static void Exec(string sql, object args = null)
        {
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection()) db.Execute(sql, args);
        }

        /// <summary>Runs a form's private handler or method, the way its event would.</summary>
        protected static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);

        /// <summary>The last form of that kind that the program opened and that is still open.</summary>
        protected static T Open<T>() => System.Windows.Forms.Application.OpenForms.OfType<T>().Last();

        /// <summary>
        /// GetField returns null for an unknown name, so a wrong name throws
        /// NullReferenceException.
        /// </summary>
        protected static T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }
}
