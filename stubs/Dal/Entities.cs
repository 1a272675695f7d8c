// Stand-in for the host program's data access (its connection, audited save and the entities the
// module uses), each entity a row of the table of its name in db/schema.sql.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using Dapper;
using MilaLia.Core.Shared;
using ServiceStack.OrmLite;

namespace GalmelioDal
{
    public enum BdItem { IDENT }

    public static class IdentDataConnection
    {
        public static OrmLiteConnectionFactory DBFactory => new OrmLiteConnectionFactory(AppSettings.Current.ConnectionString);
    }

    public static class DbExtensions
    {
        /// <summary>Saves the row, stamping who created it (new row) or last changed it.</summary>
        public static void Save<T>(this IDbConnection db, T obj, string user)
        {
            var t = obj.GetType();
            bool isNew = Convert.ToInt64((t.GetProperty("Id") ?? t.GetProperty("Pk_" + t.Name)).GetValue(obj)) == 0;
            t.GetProperty(isNew ? "CreatedBy" : "UpdatedBy")?.SetValue(obj, user);
            t.GetProperty(isNew ? "CreatedOn" : "UpdatedOn")?.SetValue(obj, DateTime.Now);
            db.Save(obj);
        }
    }
}

namespace GalmelioDal.DALIDENT
{
    public static class Tables
    {
        public const string IdentAluno = "IdentAluno";
    }

    /// <summary>A student's identity record.</summary>
    public class IdentAluno
    {
        public const string Schema = Tables.IdentAluno;

        public static class Columns
        {
            public const string NumeroProcesso = "NumeroProcesso", NFiscal = "NFiscal", Nome = "Nome", Nascimento = "Nascimento", Sexo = "Sexo";
        }

        public int Pk_IdentAluno { get; set; }
        public int NumeroProcesso { get; set; }
        public string Nome { get; set; }
        public string NFiscal { get; set; }
        public DateTime Nascimento { get; set; }
        public string Sexo { get; set; }
        public string Morada { get; set; }
        public string DocumentoIdentificacao { get; set; }
        public string PaisEmissorDocumento { get; set; }
        public int Fk_PaisEmissorDocumento { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }

        /// <summary>A new, unsaved student from the identity XML written by ToXML.</summary>
        public object NewFromXML(string xml)
        {
            var a = (IdentAluno)new XmlSerializer(typeof(IdentAluno)).Deserialize(new StringReader(xml));
            a.Pk_IdentAluno = 0;
            a.Fk_PaisEmissorDocumento = 0;
            a.CreatedBy = a.UpdatedBy = null;
            a.CreatedOn = a.UpdatedOn = null;
            return a;
        }

        public string ToXML()
        {
            var w = new StringWriter();
            new XmlSerializer(typeof(IdentAluno)).Serialize(w, this);
            return w.ToString();
        }

        public void Save(string user)
        {
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection()) db.Save(this, user);
        }
    }

    public class IdentAlunoCollection : List<IdentAluno> { }

    /// <summary>A transfer of a student recorded by this school.</summary>
    public class TransferenciaAluno
    {
        public static class Columns
        {
            public const string Fk_Aluno = "Fk_Aluno";
        }

        public int Id { get; set; }
        public int Fk_Aluno { get; set; }
        public string CodEscola { get; set; }
        public string Escola { get; set; }
        public DateTime DataTransferencia { get; set; }
        public int AnoLectivo { get; set; }
        public string Observacoes { get; set; }
        public string Motivo { get; set; }

        /// <summary>Deletes the rows whose column holds the value.</summary>
        public static void Delete(string column, object value)
        {
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
                db.Execute("DELETE FROM TransferenciaAluno WHERE " + column + " = @value", new { value });
        }
    }
}

namespace GalmelioDal.IdentOrmModel
{
    /// <summary>Who created, changed and deleted a row, and when (DeletedOn set means deleted).</summary>
    public class AuditedRecord
    {
        public string CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public string DeletedBy { get; set; }
        public DateTime? DeletedOn { get; set; }
    }

    /// <summary>A student this school sent (or tried to send) to another school.</summary>
    public class SendedStudent : AuditedRecord
    {
        public int Id { get; set; }
        public int IdAluno { get; set; }
        public string Processo { get; set; }
        public string Nome { get; set; }
        public string NIF { get; set; }
        public string CodEscola { get; set; }
        public string Escola { get; set; }
        public string URL { get; set; }
        public DateTime DataTransferencia { get; set; }
        public string Matricula { get; set; }
        public string Habilitacoes { get; set; }
        public string Percurso { get; set; }
        public string Error { get; set; }
    }

    /// <summary>A student another school sent to this one, as posted to the endpoint.</summary>
    public class ReceivedStudent : AuditedRecord
    {
        public int Id { get; set; }
        public string CodEscolaOrigem { get; set; }
        public string NomeEscolaOrigem { get; set; }
        public DateTime DataTransferencia { get; set; }
        public int Processo { get; set; }
        public string Nome { get; set; }
        public string NIF { get; set; }
        public string Identificacao { get; set; }
        public string Matricula { get; set; }
        public string Habilitacoes { get; set; }
        public string Percurso { get; set; }
        public bool Aceite { get; set; }
        public bool Rejeitado { get; set; }
    }

    /// <summary>A student's enrolment in a school year; Situacao "TR" marks it transferred.</summary>
    public class Matricula
    {
        public int Id { get; set; }
        public int Fk_Aluno { get; set; }
        public int AnoLectivo { get; set; }
        public string Ano { get; set; }
        public string Turma { get; set; }
        public string Situacao { get; set; }
        public DateTime? DataSituacao { get; set; }
    }

    /// <summary>A qualification a student holds.</summary>
    public class Habilitacao
    {
        public int Id { get; set; }
        public int Fk_Aluno { get; set; }
        public string Nivel { get; set; }
        public int AnoConclusao { get; set; }
        public string Classificacao { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
    }

    /// <summary>One school year of a student's career.</summary>
    public class Percurso
    {
        public int Id { get; set; }
        public int Fk_Aluno { get; set; }
        public int AnoLectivo { get; set; }
        public string Ano { get; set; }
        public string Escola { get; set; }
        public string Situacao { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
    }
}
