using System;
using System.Collections.Generic;
using System.Linq;
using GalmelioDal.IdentOrmModel;
using Gizmox.WebGUI.Forms;
using StudentSender.DTO;
using Xunit;

namespace StudentSender.Tests
{
    public class SendTests : TestDb
    {
        [Fact]
        public void Menu_opens_sent_view_and_switches_tabs()
        {
            var menu = new Menu();
            // After Populate the sent view is the visible one. The two label clicks switch between
            // it and the received view.
            menu.Populate();
            var enviar = Field<ctrlEnviar>(menu, "myCtrlEnviar");
            Assert.True(enviar.Visible);
            Call(menu, "lblAlunosRecebidos_Click", null, EventArgs.Empty);
            Assert.False(enviar.Visible);
            Assert.True(Field<ctrlRecebidos>(menu, "myCtrlRecebidos").Visible);
            Call(menu, "lblAlunosEnviados_Click", null, EventArgs.Empty);
            Assert.True(enviar.Visible);
        }

        [Fact]
        public void Process_numbers_are_split_on_separators_and_transferred_students_left_out()
        {
            // Commas, semicolons, spaces and the dot all split the text. "abc" yields no number,
            // and 9999 matches no student, so 1501, 1502 and 1503 remain.
            Assert.Equal(new[] { 1501, 1502, 1503 }, Service.DaListaProcessos("1501, 1502;abc 1503.9999", 2026).Select(x => x.NumeroProcesso).OrderBy(x => x));
            // A TransferenciaAluno row leaves 1501 out. At 560, the enrolment marked TR leaves
            // 1502 out.
            Exec("INSERT INTO TransferenciaAluno (Fk_Aluno, DataTransferencia, AnoLectivo) SELECT Pk_IdentAluno, NOW(), 2026 FROM IdentAluno WHERE NumeroProcesso = 1501");
            Exec("UPDATE Matricula m JOIN IdentAluno a ON a.Pk_IdentAluno = m.Fk_Aluno SET Situacao = 'TR' WHERE a.NumeroProcesso = 1502");
            Assert.Equal(new[] { 1503 }, Service.DaListaProcessos("1501 1502 1503", 2026).Select(x => x.NumeroProcesso));
            // Empty text gives an empty list.
            Assert.Empty(Service.DaListaProcessos("", 2026));
        }

        [Fact]
        public void School_search_by_code_and_by_part_of_name()
        {
            // Code 200001 is the school itself, the same code Receive sends to.
            Assert.Equal("Escola de Teste", Service.GetURLs("200001", "").Data.Single().SchoolName);
            // App 7 schools are not offered, and the name matches ignoring case and accents.
            Assert.Equal(new[] { "200002" }, Service.GetURLs("", "basica do MAR").Data.Select(x => x.CodMISI));
        }

        [Fact]
        public void School_dialog_lists_matches_and_hands_on_the_picked_one()
        {
            Service.Response.School picked = null;
            var f = new JPesquisarEscola();
            f.Populate(s => picked = s);
            // Searching with an empty box finds nothing and shows one message.
            Call(f, "btPesquisar_Click", null, EventArgs.Empty);
            Assert.Single(Messages);
            Field<TextBox>(f, "txtPesquisa").Text = "mar";
            Call(f, "btPesquisar_Click", null, EventArgs.Empty);
            Assert.Equal(1, Field<DataGridView>(f, "DG").Rows.Count);
            // Clicking row 0 hands that school to the callback given to Populate.
            Call(f, "DG_CellClick", null, new DataGridViewCellEventArgs(0, 0));
            Assert.Equal("200002", picked.CodMISI);
        }

        [Fact]
        public void Transfer_is_recorded_and_sent_to_the_destination()
        {
            // The dialogs return at once, as on the web; each stays open until it ends.
            var view = new ctrlEnviar();
            view.Populate();
            // btAdd opens a JTransferir. Open picks up that dialog while it is still open.
            Call(view, "btAdd_Click", null, EventArgs.Empty);
            var f = Open<JTransferir>();
            Call(f, "btGuardar_Click", null, EventArgs.Empty);
            // Saving with no rows only shows this message.
            Assert.Equal("Não existem alunos para transferir.", Messages.Single());

            Field<TextBox>(f, "txtProcessos").Text = "1501 1502, 7777";
            // The handler is called with null arguments. 7777 matches no student, so only two rows
            // appear.
            Call(f, "txtProcessos_EnterKeyDown", null, null);
            var dg = Field<DataGridView>(f, "DG");
            Assert.Equal(2, dg.Rows.Count);
            // Clicking the school-code cell of row 0 opens the school search. The school picked
            // there is written back into that cell, as checked at 608.
            Call(f, "DG_CellClick", null, new DataGridViewCellEventArgs(Field<DataGridViewColumn>(f, "dgtCodEscola").Index, 0));
            var search = Open<JPesquisarEscola>();
            Field<TextBox>(search, "txtPesquisa").Text = "200001";
            Call(search, "btPesquisar_Click", null, EventArgs.Empty);
            Call(search, "DG_CellClick", null, new DataGridViewCellEventArgs(0, 0));
            Assert.Equal("200001", dg.Rows[0].Cells[Field<DataGridViewColumn>(f, "dgtCodEscola").Index].Value);
            Call(f, "btGuardar_Click", null, EventArgs.Empty);
            // Row 2 has no school: asked to go on, then whether to change the enrolment.
            Assert.Equal(2, Questions.Count);
            // Both enrolments are marked TR on 2027-01-15, including 1502's, even though that row
            // has no school.
            Assert.Equal(2, Scalar<long>("SELECT COUNT(*) FROM Matricula WHERE Situacao = 'TR' AND DataSituacao = '2027-01-15'"));

            Assert.Equal(2, Field<DataGridView>(view, "DG").Rows.Count);
            var sent = Service.GetSendedStudents();
            // 1501 went to this school and has an empty error. 1502, with no destination, is
            // stored with an error text.
            Assert.Equal("", sent.Single(x => x.Processo == "1501").Error);
            Assert.False(string.IsNullOrEmpty(sent.Single(x => x.Processo == "1502").Error));
            var received = Service.GetReceivedStudents().Single();
            Assert.Equal("Ana Sofia Gonçalves", received.entry.Nome);
            Assert.Equal("1501", received.processo);
            // The received entry carries the sender's habilitations, so their text includes "1.º
            // ciclo".
            Assert.Contains("1.º ciclo", received.entry.Habilitacoes);
        }

        [Fact]
        public void Unreachable_or_refusing_destination_is_stored_as_failed()
        {
            var ident = Service.DaListaProcessos("1503", 2026).Single();
            var unreachable = Service.SendStudents(new List<PickedStudent> { new PickedStudent { Ident = ident, URL = "http://127.0.0.1:9/Inicial.wgx", CodEscola = "200002" } });
            // Port 9 gives no answer, and the failure is stored as an error text.
            Assert.False(string.IsNullOrEmpty(unreachable.Single().Error));
            // A destination that answers with an HTTP error status records its status text.
            var notFound = Service.SendStudents(new List<PickedStudent> { new PickedStudent { Ident = ident, URL = "http://127.0.0.1:8201/none/Inicial.wgx", CodEscola = "200001" } });
            // The 404 from port 8201 is stored as its status text.
            Assert.Equal("Not Found", notFound.Single().Error);
            // The endpoint refuses a wrong key and stores nothing.
            var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://127.0.0.1:8201/api/trans/studententry");
            request.Method = "POST";
            request.Headers["apikey"] = "wrong";
            using (var w = new System.IO.StreamWriter(request.GetRequestStream())) w.Write("{\"Nome\":\"X\"}");
            // GetResponse throws on the 401 status. The status is read from the exception's
            // response.
            var e = Assert.Throws<System.Net.WebException>(() => request.GetResponse());
            Assert.Equal(System.Net.HttpStatusCode.Unauthorized, ((System.Net.HttpWebResponse)e.Response).StatusCode);
            Assert.Empty(Service.GetReceivedStudents());
        }

        /// <summary>
        /// Sends 1504 to the unreachable port with code 200001 and Habilitacoes set but not
        /// Percurso, so one failed send is stored. It then opens a sent view holding it.
        /// </summary>
        ctrlEnviar ViewWithOneFailedSend()
        {
            var ident = Service.DaListaProcessos("1504", 2026).Single();
            Service.SendStudents(new List<PickedStudent> { new PickedStudent { Ident = ident, URL = "http://127.0.0.1:9/Inicial.wgx", CodEscola = "200001", Habilitacoes = true } });
            var view = new ctrlEnviar();
            view.Populate();
            return view;
        }

        [Fact]
        public void Sent_view_lists_failed_first_within_the_dates()
        {
            Exec("INSERT INTO SendedStudent (IdAluno, Processo, Nome, CodEscola, DataTransferencia, Error, CreatedOn) VALUES"
                + " (1, '1501', 'Ok', '200001', NOW(), '', NOW()), (1, '1502', 'Old', '200001', '2020-01-01', '', '2020-01-01')");
            var view = ViewWithOneFailedSend();
            var dg = Field<DataGridView>(view, "DG");
            // The failed 1504 comes before the delivered 1501.
            Assert.Equal(new[] { "1504", "1501" }, dg.Rows.Cast<System.Windows.Forms.DataGridViewRow>().Select(r => (string)r.Cells[2].Value));
            Assert.NotNull(dg.Rows[0].Cells[5].Value);
            // Column 5 holds a value only on the failed row. Clicking that column is what deletes
            // the row, as shown at 694.
            Assert.Null(dg.Rows[1].Cells[5].Value);
            Field<CheckBox>(view, "ckbDetalhe").Checked = true;
            // With ckbDetalhe checked, column 3 also shows the destination school code.
            Assert.Contains("Enviado para: 200001", (string)dg.Rows[0].Cells[3].Value);
        }

        [Fact]
        public void Resend_delivers_a_failed_transfer()
        {
            var view = ViewWithOneFailedSend();
            var dg = Field<DataGridView>(view, "DG");
            dg.Rows[0].Cells[4].Value = true;
            Call(view, "btEnviar_Click", null, EventArgs.Empty);
            var sent = Service.GetSendedStudents().Single();
            Assert.Equal("", sent.Error);
            // The stored address of port 9 is replaced by SelfUrl, the address found for code
            // 200001.
            Assert.Equal(SelfUrl, sent.URL);
            var received = Service.GetReceivedStudents().Single().entry;
            Assert.Equal("245000044", received.NIF);
            // No career arrives, since the first send did not set Percurso.
            Assert.Null(received.Percurso);
            // A school code the directory does not know, or none, keeps the stored destination and
            // the batch goes on; the resent records come back.
            Service.SendStudents(new[] { "999999", "" }.Select(c => new PickedStudent { Ident = Service.DaListaProcessos("1503", 2026).Single(), URL = "http://127.0.0.1:9/", CodEscola = c }).ToList());
            // The three records go in the order "999999", "200001", "". 1504 is delivered, while
            // the other two keep failing and come back in that order.
            var resent = Service.SendStudents(Service.GetSendedStudents().OrderByDescending(x => x.CodEscola).ToList());
            Assert.Equal(3, resent.Count);
            Assert.Equal(new[] { "999999", "" }, resent.Where(x => x.Error != "").Select(x => x.CodEscola));
        }

        [Fact]
        public void Failed_transfer_is_deleted_after_confirmation()
        {
            var view = ViewWithOneFailedSend();
            Exec("INSERT INTO TransferenciaAluno (Fk_Aluno, DataTransferencia, AnoLectivo) SELECT Pk_IdentAluno, NOW(), 2026 FROM IdentAluno WHERE NumeroProcesso = 1504");
            var dg = Field<DataGridView>(view, "DG");
            dg.CurrentCell = dg.Rows[0].Cells[1];
            Call(view, "DG_CellClick", null, new DataGridViewCellEventArgs(5, 0));
            Assert.Equal(0, dg.Rows.Count);
            Assert.Empty(Service.GetSendedStudents());
            // Deleting the failed send also removes the TransferenciaAluno row inserted for 1504
            // at 691.
            Assert.Equal(0, Scalar<long>("SELECT COUNT(*) FROM TransferenciaAluno"));
        }
    }
}
