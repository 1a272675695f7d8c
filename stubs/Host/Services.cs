// Stand-in for the host program's services the module calls: school year, school data, transfers,
// enrolments, document country and the student export, reading and writing the school's database.
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using GalmelioDal;
using GalmelioDal.DALIDENT;
using GalmelioDal.IdentOrmModel;
using MilaLia.Core.Shared;
using ServiceStack.OrmLite;

namespace GalmelioServices.GLOBAL_
{
    public class AnoLectivoService
    {
        /// <summary>The school's current school year (its starting year).</summary>
        public int GetAnoLectivoActivo(int idEscola) => AppSettings.Current.AnoLectivo;
    }

    public class DadosEscola
    {
        public string CodigoEscola { get; set; }
        public string NomeImpressao { get; set; }
    }

    public class EscolaService
    {
        public DadosEscola Get_DadosEscola(int idEscola) =>
            new DadosEscola { CodigoEscola = AppSettings.Current.SchoolCode, NomeImpressao = AppSettings.Current.SchoolName };
    }

    /// <summary>Country that issued a student's identity document.</summary>
    public class PaisEmissorDocumento
    {
        /// <summary>Links the student to this school's row for the country code the student carries.</summary>
        public static void AplicaAluno(IdentAluno a)
        {
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
                a.Fk_PaisEmissorDocumento = db.ExecuteScalar<int?>("SELECT Id FROM PaisEmissorDocumento WHERE Codigo = @c",
                    new { c = a.PaisEmissorDocumento }) ?? 0;
        }
    }
}

namespace GalmelioServices.EnsinoBasico
{
    public class TransferenciaAlunosService
    {
        public bool VerificaAlunoJaTransferido(int numeroProcesso)
        {
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
                return db.ExecuteScalar<long>("SELECT COUNT(*) FROM TransferenciaAluno t JOIN IdentAluno a ON a.Pk_IdentAluno = t.Fk_Aluno"
                    + " WHERE a.NumeroProcesso = @numeroProcesso", new { numeroProcesso }) > 0;
        }

        /// <summary>The students with these process numbers.</summary>
        public IdentAlunoCollection VerificaAlunos(List<int> processos)
        {
            var col = new IdentAlunoCollection();
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
                col.AddRange(db.Query<IdentAluno>("SELECT * FROM IdentAluno WHERE NumeroProcesso IN @processos", new { processos }));
            return col;
        }

        /// <summary>
        /// Records the transfer of each (process number, school code, school name) and marks the
        /// student's enrolment of that school year transferred ("TR") on the given date.
        /// </summary>
        public static void SaveTransfernciasAlunos(List<Tuple<int, string, string>> alunos, DateTime data, string observacoes, string motivo, int anoLectivo)
        {
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
                foreach (var a in alunos)
                {
                    var id = db.ExecuteScalar<int>("SELECT Pk_IdentAluno FROM IdentAluno WHERE NumeroProcesso = @p", new { p = a.Item1 });
                    db.Save(new TransferenciaAluno { Fk_Aluno = id, CodEscola = a.Item2, Escola = a.Item3, DataTransferencia = data, AnoLectivo = anoLectivo, Observacoes = observacoes, Motivo = motivo });
                    db.Execute("UPDATE Matricula SET Situacao = 'TR', DataSituacao = @data WHERE Fk_Aluno = @id AND AnoLectivo = @anoLectivo", new { data, id, anoLectivo });
                }
        }
    }

    public class DTOMatriculaMovida
    {
        public int PK_MatriculaTransferida { get; set; }
    }

    public class MatriculasNovoLayoutService
    {
        /// <summary>The student's enrolment of that year if it is marked transferred, else a zero key.</summary>
        public DTOMatriculaMovida DaSituacaoAlunoSeTransferido(int idAluno, int anoLectivo)
        {
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
                return new DTOMatriculaMovida
                {
                    PK_MatriculaTransferida = db.ExecuteScalar<int?>("SELECT Id FROM Matricula WHERE Fk_Aluno = @idAluno AND AnoLectivo = @anoLectivo AND Situacao = 'TR'",
                        new { idAluno, anoLectivo }) ?? 0
                };
        }
    }
}

namespace GalmelioServices.IOStudentGalmelio
{
    /// <summary>The student's latest enrolment.</summary>
    public class SchoolLevel
    {
        public int AnoLectivo { get; set; }
        public string Ano { get; set; }
        public string Turma { get; set; }
        public string Situacao { get; set; }
    }

    public class Habilitation
    {
        public List<Habilitacao> Items { get; set; }

        public void SaveNewHabilitations(int idAluno, string user)
        {
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
                foreach (var h in Items) { h.Id = 0; h.Fk_Aluno = idAluno; db.Save(h, user); }
        }
    }

    public class StudentSchoolCareer
    {
        public List<Percurso> Years { get; set; }

        public void SaveStudentCareer(int idAluno, string user)
        {
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
                foreach (var p in Years) { p.Id = 0; p.Fk_Aluno = idAluno; db.Save(p, user); }
        }
    }

    /// <summary>Reads a student's records in the forms that travel to another school.</summary>
    public class ExportStudentsGalmelio
    {
        public string GenerateXMLIdent(int idAluno)
        {
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
                return db.QuerySingle<IdentAluno>("SELECT * FROM IdentAluno WHERE Pk_IdentAluno = @idAluno", new { idAluno }).ToXML();
        }

        public SchoolLevel GenerateSchoolLevel(int idAluno)
        {
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
                return db.QueryFirstOrDefault<SchoolLevel>("SELECT AnoLectivo, Ano, Turma, Situacao FROM Matricula WHERE Fk_Aluno = @idAluno ORDER BY AnoLectivo DESC", new { idAluno });
        }

        public Habilitation GetStudentHabilitations(int idAluno)
        {
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
                return new Habilitation { Items = db.Query<Habilitacao>("SELECT * FROM Habilitacao WHERE Fk_Aluno = @idAluno", new { idAluno }).ToList() };
        }

        public StudentSchoolCareer GetCareer(int idAluno)
        {
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
                return new StudentSchoolCareer { Years = db.Query<Percurso>("SELECT * FROM Percurso WHERE Fk_Aluno = @idAluno ORDER BY AnoLectivo", new { idAluno }).ToList() };
        }
    }
}
