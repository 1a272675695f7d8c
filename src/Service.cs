/*
 * Moves student records between schools, covering both the sending and the receiving side. On the
 * sending side, typed process numbers become student records, skipping students already
 * transferred. Each chosen student is then packed into a ReceivedStudent payload and posted to the
 * destination school's URL, found through GetURLs. The outcome is stored as a SendedStudent row,
 * with any error text. On the receiving side, incoming entries are stored and listed with any
 * matching process number. Accepting an entry creates a new student with the next process number,
 * unless one already matches. Rejecting an entry only flags it. Sent rows are removed through
 * DeletedOn rather than deleted.
 */
using EnsinoBasico;
using galnevex.Services.CredentialManager;
using GalmelioDal;
using GalmelioDal.DALIDENT;
using GalmelioDal.IdentOrmModel;
using MilaLia.Core.Shared;
using GalmelioServices.EnsinoBasico;
using GalmelioServices.GLOBAL_;
using GalmelioServices.IOStudentGalmelio;
using RestSharp;
using SubSonic;
using ServiceStack.OrmLite;
using ServiceStack;
using ServiceStack.Text;
using StudentSender.DTO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Dynamic;
using System.Linq;
using System.Net;

namespace StudentSender
{
    /// <summary>
    /// Service class that performs all operations related Student Sender
    /// </summary>
    public class Service
    {
        /// <summary>
        /// API key for the StudentSender partner API
        /// </summary>
        public static string apiKey => galnevex.Services.CredentialManager.Service.GetApiKey(ApiKeyKeys.STUDENTSENDER_PARTNER_API.Id)?.Key;
        /// <summary>
        /// Gets a list of IdentAluno from the database given a txt, which is a string with student IDs, separated by usual delimiters.
        /// Students that were already transferred are left out.
        /// </summary>
        /// <param name="txt">String of ids, separated by usual delimiter characters.</param>
        /// <returns></returns>
        public static List<IdentAluno> DaListaProcessos(string txt, int anoLetivo)
        {
            List<int> listnuprocesso = new List<int>();
            TransferenciaAlunosService transferService = new TransferenciaAlunosService();
            // Splitting on these characters means "123; 456,abc" yields "123", "", "456" and
            // "abc". The empty and non-numeric pieces fail TryParse and are dropped.
            var arrayProcessos = txt.Split(new char[] { ';', '.', ',', '-', '/', '\\', '_', ' ' });
            MatriculasNovoLayoutService matriculasService = new MatriculasNovoLayoutService();
            //validar os alunos do txt
            foreach (string item in arrayProcessos)
            {
                int nu_processo = 0;
                if (int.TryParse(item, out nu_processo))
                {
                    // Numbers are not deduplicated here, so a number typed twice is added twice if
                    // it has not been transferred.
                    if (!transferService.VerificaAlunoJaTransferido(nu_processo))
                        listnuprocesso.Add(nu_processo);
                }
            }
            // Returns early so VerificaAlunos is never called with an empty list. The caller gets
            // an empty list, not null.
            if (listnuprocesso.Count == 0)
            { return new List<IdentAluno>(); }
            // The query results are copied into a new list in the order the query returns them,
            // leaving out students whose enrolment of that year is already marked transferred.
            var query = transferService.VerificaAlunos(listnuprocesso);
            var result = new List<IdentAluno>();

            foreach (var ident in query)
            {
                if (matriculasService.DaSituacaoAlunoSeTransferido(ident.Pk_IdentAluno, anoLetivo).PK_MatriculaTransferida == 0)
                result.Add(ident);

            }

            return result;
        }
        /// <summary>
        /// Gets a list of <see cref="ReceivedStudentDTO"/>, 
        /// which are a representantation of students that were received and are not deleted from the database.
        /// If a student is associated with a entry, the "processo" field will be fullfilled with the processo number.
        /// </summary>
        /// <returns> A list of <see cref="ReceivedStudentDTO"/> </returns>
        public static List<ReceivedStudentDTO> GetReceivedStudents()
        {
            List<ReceivedStudentDTO> result = new List<ReceivedStudentDTO>();
            using (var Db = IdentDataConnection.DBFactory.OpenDbConnection())
            {
                // Only entries with a null DeletedOn are listed. Accepted and rejected entries
                // stay in the list because those flags are separate columns.
                var query = Db.Select<ReceivedStudent>(x => x.DeletedOn == null);

                // GetProcesso runs one query for each received entry, so a large list means as
                // many round trips.
                query.ForEach(x => result.Add(new ReceivedStudentDTO { entry = x, processo = GetProcesso(x.Nome, x.NIF) }));

            }
            return result;
        }
        /// <summary>
        /// Gets the processo number of a student given its NIF
        /// </summary>
        /// <param name="nome"> Name of the student </param>
        /// <param name="nif"> NIF of the student </param>
        /// <returns> The processo number if exists, an empty string if not. </returns>
        public static string GetProcesso(string nome, string nif)
        {
            IdentAlunoCollection col =
                                            DB.Select()
                                                .From(Tables.IdentAluno)
                                                .Where(IdentAluno.Columns.NFiscal).IsEqualTo(nif)
                                                .ExecuteAsCollection<IdentAlunoCollection>();
            // The match uses NIF only. The name argument does not affect the lookup.
            if (!col.Any())
                return "";

            // When several students share the NIF, the first one returned by the query supplies
            // the process number.
            return col.FirstOrDefault().NumeroProcesso.ToString();
        }
        /// <summary>
        /// Gets a list of <see cref="SendedStudent"/> which are the students that were sent and are not deleted.
        /// </summary>
        /// <returns></returns>
        public static List<SendedStudent> GetSendedStudents()
        {
            using (var Db = IdentDataConnection.DBFactory.OpenDbConnection())
            {
                // Select returns a filled list, so the result is still usable after the connection
                // is disposed.
                return Db.Select<SendedStudent>(x => x.DeletedOn == null);
            }
        }
        /// <summary>
        /// Deletes a transfer by setting the user and date of deletion, and removes it from its respective transference table.
        /// </summary>
        /// <param name="tr"> Transferência </param>
        /// <param name="user"> User that deleted </param>
        public static void DeleteTransfer(SendedStudent tr, string user)
        {
            // The row is kept and only stamped with the date and user, so GetSendedStudents stops
            // returning it.
            tr.DeletedOn = DateTime.Now;
            tr.DeletedBy = user;
            using (var Db = IdentDataConnection.DBFactory.OpenDbConnection())
            {
                Db.Save(tr);
            }
            // Also deletes the TransferenciaAluno rows whose Fk_Aluno is this student's id. This
            // runs after the save, outside that connection.
            TransferenciaAluno.Delete(TransferenciaAluno.Columns.Fk_Aluno, tr.IdAluno);
        }

        /// <summary>
        /// Sends students to another school and saves the transfer info.
        /// </summary>
        /// <param name="lStudents"> Students to be transferred </param>
        /// <returns> A collection of a <see cref="SendedStudent"/> </returns>
        public static List<SendedStudent> SendStudents(List<PickedStudent> lStudents)
        {
            // The school record with id 1 supplies the origin code and print name placed in every
            // payload.
            var escola = new EscolaService().Get_DadosEscola(1);
            List<SendedStudent> sended = new List<SendedStudent>();
            var exportStudentService = new ExportStudentsGalmelio();
            foreach (var item in lStudents)
            {
                ReceivedStudent rs = new ReceivedStudent();
                rs.CodEscolaOrigem = escola.CodigoEscola;
                rs.DataTransferencia = DateTime.Now;
                // Identity travels as XML and enrolment as JSON. Qualifications and school history
                // are added only when the user ticked them, and stay null otherwise, both in the
                // payload and in the saved row.
                rs.Identificacao = exportStudentService.GenerateXMLIdent(item.Ident.Pk_IdentAluno);
                rs.Matricula = exportStudentService.GenerateSchoolLevel(item.Ident.Pk_IdentAluno).ToJson();
                if (item.Habilitacoes)
                {
                    rs.Habilitacoes = exportStudentService.GetStudentHabilitations(item.Ident.Pk_IdentAluno).ToJson();
                }
                if (item.Percurso)
                {
                    rs.Percurso = exportStudentService.GetCareer(item.Ident.Pk_IdentAluno).ToJson();
                }
                rs.Nome = item.Ident.Nome;
                rs.NomeEscolaOrigem = escola.NomeImpressao;
                rs.Processo = item.Ident.NumeroProcesso;
                rs.NIF = item.Ident.NFiscal.ToString();
                // Students are sent one at a time. SendStudent returns an error object instead of
                // throwing, so one failure does not stop the loop.
                ResponseX resp = SendStudent(rs, item.URL);

                var snstudent = new SendedStudent();
                snstudent.CodEscola = item.CodEscola;
                snstudent.Escola = item.Escola;
                snstudent.DataTransferencia = rs.DataTransferencia;
                snstudent.Habilitacoes = rs.Habilitacoes;
                snstudent.IdAluno = item.Ident.Pk_IdentAluno;
                snstudent.Percurso = rs.Percurso;
                snstudent.Matricula = rs.Matricula;
                snstudent.Processo = item.Ident.NumeroProcesso.ToString();
                snstudent.Nome = item.Ident.Nome;
                snstudent.NIF = rs.NIF;

                // Error stays empty on success or a null response. It is filled only when a
                // response reports EntryRegisted false.
                snstudent.Error = "";
                if (resp == null)
                {
                    snstudent.Error = "";
                }
                else if (!resp.EntryRegisted)
                {
                    snstudent.Error = resp.Error;
                }

                using (var Db = IdentDataConnection.DBFactory.OpenDbConnection())
                {
                    // The row is saved with the session username. GetLastInsertId is read on the
                    // same connection so the returned record carries its new Id.
                    Db.Save(snstudent, SessionHelper.GetFromSession().User.Username);
                    snstudent.Id = (int)Db.GetLastInsertId();
                    sended.Add(snstudent);
                }
            }
            return sended;
        }
        /// <summary>
        /// Sends students to another school and saves the transfer info.
        /// </summary>
        /// <param name="lStudents"> Students to be transferred </param>
        /// <returns> A collection of a <see cref="SendedStudent"/> </returns>
        public static List<SendedStudent> SendStudents(List<SendedStudent> lStudents)
        {
            // Resends records that were already saved. The payload is rebuilt from the student's
            // current data, and the same SendedStudent objects are updated and saved again.
            var escola = new EscolaService().Get_DadosEscola(1);
            List<SendedStudent> sended = new List<SendedStudent>();
            var exportStudentService = new ExportStudentsGalmelio();
            foreach (var item in lStudents)
            {
                ReceivedStudent rs = new ReceivedStudent();
                rs.CodEscolaOrigem = escola.CodigoEscola;
                rs.DataTransferencia = DateTime.Now;
                rs.Identificacao = exportStudentService.GenerateXMLIdent(item.IdAluno);
                rs.Matricula = exportStudentService.GenerateSchoolLevel(item.IdAluno).ToJson();
                // Qualifications and history are resent only if the earlier record held them, so
                // the user's first choice carries over.
                if (!string.IsNullOrEmpty(item.Habilitacoes))
                {
                    rs.Habilitacoes = exportStudentService.GetStudentHabilitations(item.IdAluno).ToJson();
                }
                if (!string.IsNullOrEmpty(item.Percurso))
                {
                    rs.Percurso = exportStudentService.GetCareer(item.IdAluno).ToJson();
                }
                rs.Nome = item.Nome;
                rs.NomeEscolaOrigem = escola.NomeImpressao;
                // Processo is stored as text, so a non-numeric value makes int.Parse throw and
                // stops the loop.
                rs.Processo = int.Parse(item.Processo);
                rs.NIF = item.NIF;
                // The destination is looked up again by the stored school code, which refreshes
                // URL, code and name. When no school has that code, the stored URL is used.
                Response resp = GetURLs(item.CodEscola, string.Empty);
                var school = resp?.Data?.FirstOrDefault(x => x.CodMISI == item.CodEscola);
                if (school != null)
                {
                    item.URL = school.URL;
                    item.CodEscola = school.CodMISI;
                    item.Escola = school.SchoolName;
                }
                item.DataTransferencia = rs.DataTransferencia;
                item.Habilitacoes = rs.Habilitacoes;
                item.Percurso = rs.Percurso;
                item.Matricula = rs.Matricula;
                item.Error = "";
                ResponseX respStudent = SendStudent(rs, item.URL);
                if (respStudent == null)
                {
                    item.Error = "";
                }
                else if (!respStudent.EntryRegisted)
                {
                    item.Error = respStudent.Error;
                }
                using (var Db = IdentDataConnection.DBFactory.OpenDbConnection())
                {
                    // The existing record is written back with the session username, holding the
                    // new date, payload fields and error.
                    Db.Save(item, SessionHelper.GetFromSession().User.Username);
                    sended.Add(item);
                }
            }
            return sended;
        }
        /// <summary>
        /// Sends a student (one at a time) to the endpoint building to be available to be accepted.
        /// The url vary by EducationLevel and SchoolTypology.
        /// </summary>
        /// <param name="data"> The student. </param>
        /// <param name="url"> The url where to send the student. </param>
        /// <returns></returns>
        private static ResponseX SendStudent(ReceivedStudent data, string url)
        {
            try
            {
                RestClient client = new RestClient(url.ToUpper().Replace("/INICIAL.WGX", ""));
                RestRequest request = new RestRequest("/api/trans/studententry", Method.POST);
                // apiKey reads the partner key from the credential manager each time it is
                // accessed.
                request.AddHeader("apikey", apiKey);
                request.AddJsonBody(data);
                var response = client.Execute<ResponseX>(request);

                // Only status 200 counts as delivered, and its deserialized body is returned as it
                // is. Any other status becomes a failed response carrying RestSharp's
                // ErrorMessage, or the status text when the destination answered.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return response.Data;
                }
                return new ResponseX { EntryRegisted = false, Error = response.ErrorMessage ?? response.StatusDescription };
            }
            catch (Exception e)
            {
                // Any exception, including one from a bad URL, is turned into a failed response
                // holding the full exception text.
                return new ResponseX { EntryRegisted = false, Error = e.ToString() };
            }
        }
        /// <summary>
        /// Accepts a student, creates the processo and all of the student information
        /// </summary>
        /// <param name="lStudents">List of students</param>
        /// <returns>Always null.</returns>
        public static List<ReceivedStudentDTO> AcceptStudents(List<ReceivedStudentDTO> lStudents)
        {
            // Each entry's identity XML becomes a new IdentAluno. Entries whose XML yields no
            // student, or whose student already exists, are skipped without any message.
            foreach (var item in lStudents)
            {
                //Convert Xml to Entity
                IdentAluno a = new IdentAluno().NewFromXML(item.entry.Identificacao) as IdentAluno;
                if (a != null)
                {
                    // A student counts as existing when the NIF matches, or when name, birth date
                    // and sex all match.
                    if (!CheckIfStudentExist(a.NFiscal.ToString(), a.Nome, a.Nascimento, a.Sexo))
                    {
                        // The process number is the current maximum plus one. For example, a
                        // maximum of 1520 gives 1521.
                        a.NumeroProcesso = GetLastProcess();
                        GalmelioServices.GLOBAL_.PaisEmissorDocumento.AplicaAluno(a);
                        a.Save(SessionHelper.GetFromSession().User.Username);
                        var schoolLevel = item.entry.Matricula.FromJson<SchoolLevel>();
                        if (!string.IsNullOrEmpty(item.entry.Habilitacoes))
                        {
                            var hab = item.entry.Habilitacoes.FromJson<Habilitation>();
                            // Qualifications and history are saved against the new Pk_IdentAluno,
                            // so they must come after a.Save.
                            hab.SaveNewHabilitations(a.Pk_IdentAluno, SessionHelper.GetFromSession().User.Username);
                        }
                        if (!string.IsNullOrEmpty(item.entry.Percurso))
                        {
                            var career = item.entry.Percurso.FromJson<StudentSchoolCareer>();
                            career.SaveStudentCareer(a.Pk_IdentAluno, SessionHelper.GetFromSession().User.Username);
                        }
                        // Aceite is set only for students created here. Entries skipped as
                        // duplicates stay unaccepted and remain listed.
                        item.entry.Aceite = true;
                        using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
                        {
                            db.Save(item.entry, SessionHelper.GetFromSession().User.Username);
                        }

                    }

                }
            }
            return null;

        }
        /// <summary>
        /// Mark a entry as Rejected
        /// </summary>
        /// <param name="r">The entry to be rejected</param>
        /// <returns> The entry <see cref="ReceivedStudentDTO"/> </returns>
        public static ReceivedStudentDTO RejeitaPedido(ReceivedStudentDTO r)
        {
            // Rejection only sets the flag. The entry is not deleted and is still returned by
            // GetReceivedStudents.
            r.entry.Rejeitado = true;

            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
            {
                db.Save(r.entry, SessionHelper.GetFromSession().User.Username);
            }
            return r;
        }
        /// <summary>
        /// Saves a received student into the database without student association.
        /// </summary>
        /// <param name="r"> Student </param>
        /// <returns> If the save is successfull. </returns>
        public static string SaveReceivedStudent(ReceivedStudent r)
        {
            try
            {
                using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
                {
                    // There is no user session on this path, so the row is saved under the fixed
                    // label "EndpointStudents". The caller receives "OK" or the exception text.
                    db.Save(r, "EndpointStudents");
                }
            }
            catch (Exception e)
            {
                return e.ToString();
            }
            return "OK";
        }
        /// <summary>
        /// Request body for the URL lookup. The lookup is filtered by school code or name and by a
        /// list of app ids.
        /// </summary>
        public class Search
        {
            public string codMISI { get; set; }
            public string schoolName { get; set; }
            public List<int> apps { get; set; }
        }
        /// <summary>
        /// Lookup reply. Data holds the candidate schools, and the resend path takes the one with the
        /// stored code.
        /// </summary>
        public class Response
        {
            public string Message { get; set; }
            public List<School> Data { get; set; }

            public class School
            {
                public string CodMISI { get; set; }
                public string SchoolName { get; set; }
                public string App { get; set; }
                public string URL { get; set; }
                public bool E360 { get; set; }
                public int TipologiaEscolaMISI { get; set; }
            }
        }
        /// <summary>
        /// Gets URLs to send a student to (either by School code or name)
        /// </summary>
        /// <param name="codEscola"> CodEscola </param>
        /// <param name="nomeEscola"> School name </param>
        /// <returns></returns>
        public static Response GetURLs(string codEscola, string nomeEscola)
        {
            // Posts to the search endpoint of the settings (the fixed one by default), using a
            // separate API key from the one used for sending students.
            RestClient client = new RestClient(AppSettings.Current.DirectoryUrl ?? "https://support-portal.example/api/appurl/search/");
            RestRequest request = new RestRequest(Method.POST);
            request.AddHeader("apikey", galnevex.Services.CredentialManager.Service.GetApiKey(ApiKeyKeys.STUDENTSENDER_APOIO_API.Id)?.Key);
            // Either code or name may be empty. The resend path passes only the code, and the app
            // filter is fixed to the single id 4.
            var searchObj = new Search { codMISI = codEscola, schoolName = nomeEscola, apps = new List<int> { 4 } };
            request.AddJsonBody(searchObj);
            return client.Execute<Response>(request).Data;
        }

        private static bool CheckIfStudentExist(string nif, string nome, DateTime dataNascimento, string sexo)
        {
            var select = DB.Select()
                           .From(IdentAluno.Schema)
                           .BuildSqlStatement() + " WHERE ";

            // A NIF match alone is enough to treat the student as existing, so the second query is
            // skipped.
            var sqlExisteNif = select + IdentAluno.Columns.NFiscal + " = @nif ";
            var qryExisteNif = MilaLia.Core.SQL.Q(BdItem.IDENT, sqlExisteNif, MilaLia.Core.SQL.Parameter("nif", nif));

            if (qryExisteNif.Rows.Count > 0)
            {
                return true;
            }


            // Style 105 of CONVERT reads the date as dd-mm-yyyy. The parameter is the birth date
            // with its time removed.
            var sqlExactos = select
                + IdentAluno.Columns.Nome + " = @nome AND "
                + IdentAluno.Columns.Nascimento + " = CONVERT(DATETIME, @dataNascimento, 105) AND "
                + IdentAluno.Columns.Sexo + " = @sexo ";

            var qryAlunosExactos = MilaLia.Core.SQL.Q
                (
                    BdItem.IDENT,
                    sqlExactos,
                    MilaLia.Core.SQL.Parameter("nome", nome),
                    MilaLia.Core.SQL.Parameter("dataNascimento", dataNascimento.Date),
                    MilaLia.Core.SQL.Parameter("sexo", sexo)
                );

            if (qryAlunosExactos.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        private static int GetLastProcess()
        {
            // Takes the maximum process number across all students, or 0 when there are none.
            var max = DB.Select("MAX(" + IdentAluno.Columns.NumeroProcesso + ")").From(IdentAluno.Schema).ExecuteDataSet().Tables[0].Rows[0][0];
            return (max is DBNull ? 0 : (int)max) + 1;
        }

    }
    namespace DTO
    {
        /// <summary>
        /// ReceivedStudentDTO is an class which has an instance of the received student and the correspondant processo number if a student is associated with a entry.
        /// </summary>
        public class ReceivedStudentDTO
        {
            /// <summary>
            /// Received student, possibly accepted as IdentAluno
            /// </summary>
            public ReceivedStudent entry { get; set; }
            /// <summary>
            /// Student processo number if accepted.
            /// </summary>
            public string processo { get; set; }
        }
        /// <summary>
        /// Student that was picked by the user in the UI
        /// </summary>
        public class PickedStudent
        {
            /// <summary>
            /// Initial Ident Student
            /// </summary>
            public IdentAluno Ident { get; set; }
            /// <summary>
            /// Whether or not the user checked sending degrees
            /// </summary>
            public bool Habilitacoes { get; set; }
            /// <summary>
            /// Whether or not the user checked sending career
            /// </summary>
            public bool Percurso { get; set; }
            /// <summary>
            /// Target School
            /// </summary>
            public string CodEscola { get; set; }
            /// <summary>
            /// Target School name
            /// </summary>
            public string Escola { get; set; }
            /// <summary>
            /// Sender Url, that's a builder endpoint.
            /// </summary>
            public string URL { get; set; }
            public int TipologiaEscolaMISI { get; set; }
        }
        public class ResponseX
        {
            public bool EntryRegisted { get; set; }
            public string Error { get; set; }

        }
    }
}
