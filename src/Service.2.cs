/*
 * Moves student records between schools. Local students are picked by process number, and each
 * one's identification, enrolment and, optionally, qualifications and career are packaged into a
 * record. That record is posted to the other school's endpoint, and each send is logged with its
 * outcome. Incoming records are stored, listed, then either accepted into the local student table
 * under a new process number or rejected. An external search service maps a school code to the
 * address used when resending. Transfer logs go through an OrmLite connection, while the student
 * table is read and written through SubSonic queries.
 */
using InovarDal;
using InovarDal.DALIDENT;
using InovarDal.IdentDataConnection;
using InovarDal.IdentOrmModel;
using InovarServices.DALDTOs;
using InovarServices.EnsinoBasico;
using InovarServices.GLOBAL_;
using InovarServices.IOStudentInovar;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using StudentSender.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using SubSonic;
using System.Data.SqlClient;
using InovarMais.Core;
using InovarMais.Core.Shared;
using System.Data;
using RestSharp;

namespace StudentSender
{
    public class Service
    {
        /// <summary>
        /// Sent as the apikey header on each transfer post made by SendStudent.
        /// </summary>
        public static string apiKey = "YOUR_TRANSFER_API_KEY";

        #region Buscar Escolas API
        /// <summary>
        /// Request body that GetURLs posts to the school search service. GetURLs sets apps to the
        /// single value 4.
        /// </summary>
        public class Search
        {
            string _codMISI;
            public string codMISI
            {
                get { return _codMISI; }
                set { _codMISI = value; }
            }

            string _schoolName;
            public string schoolName
            {
                get { return _schoolName; }
                set { _schoolName = value; }
            }

            List<int> _apps;
            public List<int> apps
            {
                get { return _apps; }
                set { _apps = value; }
            }
        }

        /// <summary>
        /// Reply from the school search service. When a send is repeated, SendStudents reads
        /// CodMISI, URL and SchoolName from the matching entry in Data.
        /// </summary>
        public class Response
        {
            string _message;
            public string Message
            {
                get { return _message; }
                set { _message = value; }
            }

            List<School> _school;
            public List<School> Data
            {
                get { return _school; }
                set { _school = value; }
            }

            public class School
            {
                string _codMISI;
                public string CodMISI
                {
                    get { return _codMISI; }
                    set { _codMISI = value; }
                }

                string _schoolName;
                public string SchoolName
                {
                    get { return _schoolName; }
                    set { _schoolName = value; }
                }

                string _app;
                public string App
                {
                    get { return _app; }
                    set { _app = value; }
                }
                string _url;
                public string URL
                {
                    get { return _url; }
                    set { _url = value; }
                }

                bool _e360;
                public bool E360
                {
                    get { return _e360; }
                    set { _e360 = value; }
                }
            }
        }




        #endregion

        #region enviar alunos

        /// <summary>
        /// Devolve a lista de alunos a selecionar para envio
        /// </summary>
        public static List<IdentAluno> DaListaProcessos(string txt, int anoLetivo)
        {
            List<int> lProc = new List<int>();
            var transferService = new TransferenciaAlunosService();

            // Any of these characters splits the text. For example, "12; 34,abc 7-8" yields "12",
            // "34", "abc", "7" and "8"; "abc" fails TryParse and is dropped. Duplicate numbers are
            // not removed here.
            string[] separators = { ";", ".", ",", "-", @"/", @"\", "_", " " };
            string[] arrayProcessos = txt.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            var serviceMatricula = new InovarServices.EnsinoBasico.MatriculasNovoLayoutService();

            foreach (string p in arrayProcessos)
            {
                int processo = 0;
                bool result = int.TryParse(p, out processo);
                if (result)
                {
                    // A student the transfer service already reports as transferred is skipped
                    // before any enrolment lookup.
                    if (transferService.VerificaAlunoJaTransferido(processo))
                        continue;

                    lProc.Add(processo);
                }
            }
            // An empty result returns at once, so VerificaAlunos is never called with an empty
            // list.
            if (!lProc.Any())
                return new List<IdentAluno>();

            //processos das matrículas
            var lAlunos = transferService.VerificaAlunos(lProc);
            var list = new List<IdentAluno>();
            foreach (IdentAluno i in lAlunos)
            {
                // Second filter: a student is kept only when the enrolment situation for anoLetivo
                // has a zero PK_MatriculaTransferida, meaning no moved enrolment was found for
                // that year.
                DTOMatriculaMovida transferida = serviceMatricula.DaSituacaoAlunoSeTransferido(i.Pk_IdentAluno, anoLetivo);
                if (transferida.PK_MatriculaTransferida == 0)
                    list.Add(i);
            }

            return list;
        }


        public static List<ReceivedStudentDTO> GetReceivedStudents()
        {
            var result = new List<ReceivedStudentDTO>();
            using (var db = DBFactory.OpenDbConnection())
            {
                var st = db.Select<ReceivedStudent>(x => x.DeletedOn == null);
                // Only rows without DeletedOn are listed, and each one is paired with a local
                // process number. This runs one GetProcesso query per row.
                st.ForEach(x => result.Add(new ReceivedStudentDTO() { entry = x, processo = GetProcesso(x.Nome, x.NIF) }));
            }
            return result;
        }

        /// <summary>
        /// Only the NIF is matched; nome is not used. Returns an empty string when no student has
        /// that NIF, and the first match's process number when several do.
        /// </summary>
        public static string GetProcesso(string nome, string nif)
        {
            var aluno = DB.Select().From(Tables.IdentAluno).Where(IdentAluno.Columns.NFiscal).IsEqualTo(nif).ExecuteAsCollection<IdentAlunoCollection>();
            if (!aluno.Any())
                return "";
            else
                return aluno.FirstOrDefault().NumeroProcesso.ToString();
        }

        public static List<SendedStudent> GetSendedStudents()
        {
            using (var db = DBFactory.OpenDbConnection())
            {
                return db.Select<SendedStudent>(x => x.DeletedOn == null);
            }
        }

        /// <summary>
        /// Soft-deletes the log row by stamping DeletedOn and DeletedBy, so GetSendedStudents stops
        /// listing it. It then removes the TransferenciaAluno rows for the same student id.
        /// </summary>
        public static void DeleteTransfer(SendedStudent tr, string user)
        {
            tr.DeletedOn = DateTime.Now;
            tr.DeletedBy = user;
            using (var db = DBFactory.OpenDbConnection())
            {
                db.Save(tr);
            }
            TransferenciaAluno.Delete(TransferenciaAluno.Columns.Fk_Aluno, tr.IdAluno);
        }
        /// <summary>
        /// Envio de pedidos para outras escolas
        /// </summary>
        public static List<SendedStudent> SendStudents(List<PickedStudent> lStudents)
        {
            // The sending school's code and print name come from Get_DadosEscola(1) and are
            // stamped on every outgoing record.
            var currentSchool = new EscolaService().Get_DadosEscola(1);

            List<SendedStudent> logToRegister = new List<SendedStudent>();
            var exportStudentService = new ExportStudentsInovar();
            foreach (PickedStudent p in lStudents)
            {
                ReceivedStudent data = new ReceivedStudent();
                data.CodEscolaOrigem = currentSchool.CodigoEscola;                
                data.DataTransferencia = DateTime.Now;
                // Identification travels as XML and enrolment as JSON. Qualifications and career
                // are added only when the pick flags are set; otherwise they stay null in both the
                // record and the log.
                data.Identificacao = exportStudentService.GenerateXMLIdent(p.Ident.Pk_IdentAluno);
                data.Matricula = exportStudentService.GenerateSchoolLevel(p.Ident.Pk_IdentAluno).ToJson();
                if (p.Habilitacoes)
                    data.Habilitacoes = exportStudentService.GetStudentHabilitations(p.Ident.Pk_IdentAluno).ToJson();
                if (p.Percurso)
                    data.Percurso = exportStudentService.GetCareer(p.Ident.Pk_IdentAluno).ToJson();
                data.Nome = p.Ident.Nome;
                data.NomeEscolaOrigem = currentSchool.NomeImpressao;
                data.Processo = p.Ident.NumeroProcesso;
                data.NIF = p.Ident.NFiscal.ToString();


                // SendStudent catches its own exceptions, so a failed send never stops the loop.
                var response = SendStudent(data, p.URL);

                SendedStudent entry = new SendedStudent();
                entry.CodEscola = p.CodEscola;
                entry.Escola = p.Escola;
                entry.DataTransferencia = data.DataTransferencia;
                entry.Habilitacoes = data.Habilitacoes;
                entry.IdAluno = p.Ident.Pk_IdentAluno;
                entry.Percurso = data.Percurso;
                entry.Matricula = data.Matricula;
                entry.Processo = p.Ident.NumeroProcesso.ToString();
                entry.Nome = p.Ident.Nome;
                entry.NIF = data.NIF;

                // Error stays empty when the target confirms registration, and also when the reply
                // had no body. Only a reply marked not registered stores its error text.
                entry.Error = "";
                if (response == null)
                    entry.Error = "";
                else if (!response.EntryRegisted)
                    entry.Error = response.Error;

                using (var db = DBFactory.OpenDbConnection())
                {
                    db.Save(entry, EnsinoBasico.SessionHelper.GetFromSession().User.Username);
                    // The new key is read on the same connection right after the save, so each
                    // returned entry carries its database Id.
                    entry.Id = (int)db.GetLastInsertId();
                    logToRegister.Add(entry);

                }
            }

            return logToRegister;
        }

        /// <summary>
        /// Repeats earlier sends from their log rows. A non-empty stored Habilitacoes or Percurso
        /// switches that part on again, but every part is regenerated from current data rather than
        /// reused from the stored JSON.
        /// </summary>
        public static List<SendedStudent> SendStudents(List<SendedStudent> lStudents)
        {
            var currentSchool = new EscolaService().Get_DadosEscola(1);
            List<SendedStudent> logToRegister = new List<SendedStudent>();
            var exportStudentService = new ExportStudentsInovar();
            foreach (SendedStudent p in lStudents)
            {
                ReceivedStudent data = new ReceivedStudent();
                data.CodEscolaOrigem = currentSchool.CodigoEscola;
                data.DataTransferencia = DateTime.Now;
                data.Identificacao = exportStudentService.GenerateXMLIdent(p.IdAluno);
                data.Matricula = exportStudentService.GenerateSchoolLevel(p.IdAluno).ToJson();
                if (!string.IsNullOrEmpty(p.Habilitacoes))
                    data.Habilitacoes = exportStudentService.GetStudentHabilitations(p.IdAluno).ToJson();
                if (!string.IsNullOrEmpty(p.Percurso))
                    data.Percurso = exportStudentService.GetCareer(p.IdAluno).ToJson();
                data.Nome = p.Nome;
                data.NomeEscolaOrigem = currentSchool.NomeImpressao;
                // Processo was stored as text by the first overload and is parsed back here. A
                // non-numeric value throws and ends the batch.
                data.Processo = int.Parse(p.Processo);
                data.NIF = p.NIF;

                // The school is looked up by code alone, and only an entry whose CodMISI matches
                // the code exactly is taken. The null-conditional calls absorb a null reply or an
                // empty Data list.
                var school = GetURLs(p.CodEscola, "")?.Data?.FirstOrDefault(x => x.CodMISI == p.CodEscola);

                // A code the search service does not know keeps the stored URL, code and name.
                if (school != null)
                {
                    p.URL = school.URL;
                    p.CodEscola = school.CodMISI;
                    p.Escola = school.SchoolName;
                }
                p.DataTransferencia = data.DataTransferencia;
                p.Habilitacoes = data.Habilitacoes;
                p.Percurso = data.Percurso;
                p.Matricula = data.Matricula;
                p.Error = "";


                var response = SendStudent(data, p.URL);

                if (response == null)
                    p.Error = "";
                else if (!response.EntryRegisted)
                    p.Error = response.Error;

                using (var db = DBFactory.OpenDbConnection())
                {
                    db.Save(p, EnsinoBasico.SessionHelper.GetFromSession().User.Username);
                    logToRegister.Add(p);
                }
            }

            // The resent rows are updated in place on the input list and returned.
            return logToRegister;
        }
        #endregion

        #region WS

        /// <summary>
        /// For each record, the XML identification becomes a new student. Records that fail to
        /// parse, or that match an existing student, are skipped and left unaccepted. The student
        /// gets the next process number and is saved before qualifications and career, because both
        /// are saved against the new Pk_IdentAluno.
        /// </summary>
        public static List<ReceivedStudentDTO> AcceptStudents(List<ReceivedStudentDTO> lStudents)
        {
            foreach (ReceivedStudentDTO r in lStudents)
            {
                IdentAluno aluno = new IdentAluno().NewFromXML(r.entry.Identificacao) as IdentAluno;
                if (aluno == null)
                    continue;

                //nfiscal e nome
                if (CheckIfStudentExist(aluno.NFiscal.ToString(), aluno.Nome, aluno.Nascimento, aluno.Sexo))
                    continue;


                // The number is one above the current maximum. For example, a highest process of
                // 1520 gives 1521.
                aluno.NumeroProcesso = GetLastProcess();
                aluno.Save(EnsinoBasico.SessionHelper.GetFromSession().User.Username);

                var matricula = r.entry.Matricula.FromJson<SchoolLevel>();

                if (!string.IsNullOrEmpty(r.entry.Habilitacoes))
                {
                    var habilitacoes = r.entry.Habilitacoes.FromJson<Habilitation>();
                    habilitacoes.SaveNewHabilitations(aluno.Pk_IdentAluno, EnsinoBasico.SessionHelper.GetFromSession().User.Username);
                }

                if (!string.IsNullOrEmpty(r.entry.Percurso))
                {
                    var percurso = r.entry.Percurso.FromJson<StudentSchoolCareer>();
                    percurso.SaveStudentCareer(aluno.Pk_IdentAluno, EnsinoBasico.SessionHelper.GetFromSession().User.Username);
                }

                // Only records that reach this point are marked Aceite and saved back.
                r.entry.Aceite = true;

                using (var db = DBFactory.OpenDbConnection())
                {
                    db.Save(r.entry, EnsinoBasico.SessionHelper.GetFromSession().User.Username);
                }
            }

            return null;
        }

        /// <summary>
        /// Sets only the Rejeitado flag and saves it. GetReceivedStudents filters on DeletedOn
        /// alone, so rejected records are still listed.
        /// </summary>
        public static ReceivedStudentDTO RejeitaPedido(ReceivedStudentDTO r)
        {
            r.entry.Rejeitado = true;

            using (var db = DBFactory.OpenDbConnection())
            {
                db.Save(r.entry, EnsinoBasico.SessionHelper.GetFromSession().User.Username);
            }

            return r;
        }

        /// <summary>
        /// Envio do aluno para a escola
        /// </summary>
        private static ResponseX SendStudent(ReceivedStudent data, string url)
        {
            try
            {                
                // The whole URL is upper-cased and the "/INICIAL.WGX" suffix is removed to get the
                // base. For example, a URL ending in "/app/Inicial.wgx" becomes one ending in
                // "/APP". The API path below is appended to that base.
                var webAddr = url.ToUpper().Replace("/INICIAL.WGX", "");
                var client = new RestClient(webAddr);
                var request = new RestRequest("/api/trans/studententry", Method.POST);
                request.AddHeader("apikey", apiKey);
                request.AddJsonBody(data);
                var response = client.Execute<ResponseX>(request);

                // Any non-200 status, including a reachable server that rejects the body, is
                // reported as not registered with the transport error text, or the status text
                // when the failure was an HTTP status rather than a network error.
                if (response.StatusCode == HttpStatusCode.OK)
                    return response.Data;
                else
                    return new ResponseX() { EntryRegisted = false, Error = response.ErrorMessage ?? response.StatusDescription };

            }
            catch (Exception e)
            {
                // Any exception becomes a not-registered reply carrying the full exception text.
                // This includes a null url failing at ToUpper.
                return new ResponseX() { EntryRegisted = false, Error = e.ToString() };
            }
        }

        /// <summary>
        /// Stores a record arriving at this school's endpoint, with "EndpointStudents" passed as
        /// the user. Failures come back as the exception text instead of being thrown, and success
        /// returns "OK".
        /// </summary>
        public static string SaveReceivedStudent(ReceivedStudent r)
        {
            try
            {
                using (var db = DBFactory.OpenDbConnection())
                {
                    db.Save(r, "EndpointStudents");
                }
            }
            catch (Exception e)
            {
                return e.ToString();
            }


            return "OK";
        }
        #endregion

        #region API Fornecedores
        /// <summary>
        /// Posts the code, the name and app 4 to the search service and returns the parsed body.
        /// When the request fails or the body does not parse, RestSharp leaves Data null, so
        /// callers must handle a null result.
        /// </summary>
        public static Response GetURLs(string codEscola, string nomeEscola)
        {
            string url = "https://support.example/api/appurl/search/";

            var client = new RestClient(url);
            var request = new RestRequest(Method.POST);
            request.AddHeader("apikey", "YOUR_SEARCH_API_KEY");
            Search s = new Search();
            s.codMISI = codEscola;
            s.schoolName = nomeEscola;
            s.apps = new int[] { 4 }.ToList();
            request.AddJsonBody(s);
            var response = client.Execute<Response>(request);

            return response.Data;
        }
        #endregion

        /// <summary>
        /// Either of two checks marks a student as existing. The first is an exact NIF match. The
        /// second is the same name, birth date and sex, even when the NIF differs. Values are bound
        /// as parameters, and both queries run against BdItem.IdentToque.
        /// </summary>
        private static bool CheckIfStudentExist(string nif, string nome, DateTime dataNascimento, string sexo)
        {
            // Check if student exist by NIF
            string sql = DB.Select().From(IdentAluno.Schema).BuildSqlStatement() + " WHERE ";
            string sqlNIF = sql + IdentAluno.Columns.NFiscal + " = @nif ";

            DataTable dt = SQL.Q(BdItem.IdentToque, sqlNIF, SQL.Parameter<string>("nif", nif));

            // A NIF match returns early, so the second query runs only when no student has this
            // NIF.
            if (dt.Rows.Count > 0)
                return true;

            // Check if student exist by Name, Birthdate and Sex
            string sqlNameBirthdateSex = sql
                + IdentAluno.Columns.Nome + " = @nome AND "
                + IdentAluno.Columns.Nascimento + " = CONVERT(DATETIME, @dataNascimento, 105) AND "
                + IdentAluno.Columns.Sexo + " = @sexo ";


            dt = SQL.Q(BdItem.IdentToque, sqlNameBirthdateSex,
                SQL.Parameter<string>("nome", nome), SQL.Parameter<DateTime>("dataNascimento", dataNascimento.Date), SQL.Parameter<string>("sexo", sexo));

            if (dt.Rows.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Reads the highest NumeroProcesso in the student table and returns the next number.
        /// </summary>
        private static int GetLastProcess()
        {
            // On an empty table MAX returns DBNull and numbering starts at 1.
            var max = DB.Select("MAX(" + IdentAluno.Columns.NumeroProcesso + ")").From(IdentAluno.Schema).ExecuteDataSet().Tables[0].Rows[0][0];
            return (max is DBNull ? 0 : (int)max) + 1;
        }
    }
}
