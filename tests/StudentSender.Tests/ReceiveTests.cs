using System;
using System.Collections.Generic;
using System.Linq;
using GalmelioDal.IdentOrmModel;
using Gizmox.WebGUI.Forms;
using StudentSender.DTO;
using Xunit;

namespace StudentSender.Tests
{
    /// <summary>
    /// Tests for the view of students received from other schools. Each test fills the
    /// ReceivedStudent table, either through Receive, which sends seed students to this same
    /// school, or by inserting rows directly. It then creates a ctrlRecebidos, calls Populate
    /// before reading the grid, and drives the view by setting its check boxes and text or by
    /// calling its handlers. Results are checked in the grid rows, the messages shown and the
    /// database.
    /// </summary>
    public class ReceiveTests : TestDb
    {
        /// <summary>Sends seed students to this same school, so they arrive as received entries.</summary>
        static void Receive(params string[] processos) =>
            Service.SendStudents(Service.DaListaProcessos(string.Join(" ", processos), 2026)
                .Select(i => new PickedStudent { Ident = i, URL = SelfUrl, CodEscola = "200001", Habilitacoes = true, Percurso = true }).ToList());

        /// <summary>
        /// Column 3 of a row holds several lines. Only the first line, trimmed, is kept as the
        /// student's name.
        /// </summary>
        static string[] Names(ctrlRecebidos view) => Field<DataGridView>(view, "DG").Rows.Cast<System.Windows.Forms.DataGridViewRow>()
            .Select(r => ((string)r.Cells[3].Value).Split('\n')[0].Trim()).ToArray();

        [Fact]
        public void Received_view_filters_pending_accepted_rejected_and_by_name()
        {
            // Both entries arrive through the endpoint. Their NIFs match local students, so they
            // count as accepted.
            Receive("1501", "1503");
            // This row is stored already rejected. It stays hidden until ckbRejeitados is checked.
            Exec("INSERT INTO ReceivedStudent (CodEscolaOrigem, DataTransferencia, Processo, Nome, NIF, Rejeitado) VALUES ('9', NOW(), 7, 'Rúben Rejeitado', '1', 1)");
            // This row's date lies after the NOW() of the other rows, and with ckbAll checked the
            // test expects it as the first row.
            Exec("INSERT INTO ReceivedStudent (CodEscolaOrigem, DataTransferencia, Processo, Nome, NIF) VALUES ('9', '2030-01-01', 8, 'Novo Pendente', '2')");
            var view = new ctrlRecebidos();
            view.Populate();
            // Ana and Inês have local students with their NIF (accepted); only the pending one shows.
            Assert.Equal(new[] { "Novo Pendente" }, Names(view));
            Field<CheckBox>(view, "ckbAll").Checked = true;
            // With ckbAll checked, 3 of the 4 entries show: the two accepted ones and the pending
            // one. The rejected row is still left out.
            Assert.Equal(3, Names(view).Length);
            Assert.Equal("Novo Pendente", Names(view)[0]);
            Field<CheckBox>(view, "ckbRejeitados").Checked = true;
            Field<TextBox>(view, "txtPesquisa").Text = "ruben";
            // The search "ruben" finds "Rúben Rejeitado", so the name match ignores case and the
            // accent.
            Assert.Equal(new[] { "Rúben Rejeitado" }, Names(view));
        }

        [Fact]
        public void Accept_creates_new_students_with_next_process_number_and_skips_existing()
        {
            Receive("1501", "1502");
            // The NIF is replaced both in the stored Identificacao text and in the NIF column.
            // After this, neither entry matches a local student by NIF.
            Exec("UPDATE ReceivedStudent SET Identificacao = REPLACE(Identificacao, '245000011', '999999999'), NIF = '999999999' WHERE Processo = 1501");
            Exec("UPDATE ReceivedStudent SET Identificacao = REPLACE(Identificacao, '245000022', '888888888'), NIF = '888888888' WHERE Processo = 1502");
            // 1502 keeps name, birth date and sex of a local student, so it counts as existing.
            Exec("UPDATE ReceivedStudent SET Identificacao = REPLACE(Identificacao, 'Ana Sofia', 'Ana Maria') WHERE Processo = 1501");
            var view = new ctrlRecebidos();
            view.Populate();
            var dg = Field<DataGridView>(view, "DG");
            // Column 4 is the tick that selects a row for acceptance. Here every row is ticked.
            foreach (System.Windows.Forms.DataGridViewRow r in dg.Rows) r.Cells[4].Value = true;
            Call(view, "btReceber_Click", null, EventArgs.Empty);
            // The message counts both entries, although only 1501 creates a student. The total at
            // 505 is one above the seed's four students.
            Assert.Equal("Foram aceites/criados 2 alunos.", Messages.Single());
            // The new student gets the next number after the highest local one. The seed's highest
            // is 1504, so the new student is 1505.
            Assert.Equal(1505, Scalar<int>("SELECT NumeroProcesso FROM IdentAluno WHERE Nome = 'Ana Maria Gonçalves'"));
            Assert.Equal(1, Scalar<int>("SELECT Fk_PaisEmissorDocumento FROM IdentAluno WHERE Nome = 'Ana Maria Gonçalves'"));
            Assert.Equal(5, Scalar<long>("SELECT COUNT(*) FROM IdentAluno"));
            // The single career row is the one Receive sent with Percurso set. It now belongs to
            // the new student 1505.
            Assert.Equal(1, Scalar<long>("SELECT COUNT(*) FROM Percurso p JOIN IdentAluno a ON a.Pk_IdentAluno = p.Fk_Aluno WHERE a.NumeroProcesso = 1505"));
            // Ordered by process number, 1501 (created) is marked Aceite and 1502 (matched an
            // existing student) is not.
            Assert.Equal(new[] { true, false }, Service.GetReceivedStudents().OrderBy(x => x.entry.Processo).Select(x => x.entry.Aceite));
            // With no students at all, numbering starts at 1.
            Exec("DELETE FROM IdentAluno");
            Service.AcceptStudents(Service.GetReceivedStudents());
            // Both entries, including the one accepted above, now create students. They are
            // numbered 1 and 2.
            Assert.Equal(new[] { 1, 2 }, Service.DaListaProcessos("1 2", 2026).Select(x => x.NumeroProcesso).OrderBy(x => x));
        }

        [Fact]
        public void Reject_flags_the_entry_after_confirmation()
        {
            Exec("INSERT INTO ReceivedStudent (CodEscolaOrigem, DataTransferencia, Processo, Nome, NIF) VALUES ('9', NOW(), 8, 'Novo Pendente', '2')");
            var view = new ctrlRecebidos();
            view.Populate();
            var dg = Field<DataGridView>(view, "DG");
            // The current cell is set to row 0 before column 5 of that row is clicked.
            dg.CurrentCell = dg.Rows[0].Cells[1];
            Call(view, "DG_CellClick", null, new DataGridViewCellEventArgs(5, 0));
            Assert.Equal(0, dg.Rows.Count);
            // Besides leaving the grid, the entry stays stored, now with Rejeitado set.
            Assert.True(Service.GetReceivedStudents().Single().entry.Rejeitado);
        }
    }
}
