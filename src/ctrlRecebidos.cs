/*
 * Lists received transfer requests in a grid and lets staff accept the ticked ones or reject one
 * at a time. Populate fetches the requests from Service into lEntries. PreencheGrelha rebuilds the
 * grid from that cached list whenever a filter changes, so filtering never calls the service
 * again. Each row's Tag holds its ReceivedStudentDTO, which the accept button and the rejection
 * handler read back. After accepting, the grid is redrawn from lEntries without reloading it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsinoBasico;
using Gizmox.WebGUI.Common.Resources;
using Gizmox.WebGUI.Forms;
using GalmelioAlunos.EmbeddedResources;
using MilaLia.Core.Extensions;
using MilaLia.Core.Web;
using StudentSender.DTO;
namespace StudentSender
{
    public partial class ctrlRecebidos : UserControlBase
    {
        /// <summary>
        /// Cached result of the last Populate call. Every redraw filters this list, so Populate
        /// must run before any filter event fires.
        /// </summary>
        private List<ReceivedStudentDTO> lEntries;
        public ctrlRecebidos()
        {
            InitializeComponent();
        }

        public void Populate()
        {
            lEntries = Service.GetReceivedStudents();
            PreencheGrelha();
        }

        private void PreencheGrelha()
        {
            DG.Rows.Clear();
            // Pending requests (no local file number) come first, newest first, followed by
            // accepted ones, also newest first. For example, pending requests dated the 3rd and
            // 1st and an accepted one dated the 5th show in the order 3rd, 1st, 5th.
            var l = lEntries.FindAll(x => string.IsNullOrEmpty(x.processo)).OrderByDescending(x => x.entry.DataTransferencia).ToList();
            l.AddRange(lEntries.FindAll(x => !string.IsNullOrEmpty(x.processo)).OrderByDescending(x => x.entry.DataTransferencia).ToList());
            DG.RowsDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            foreach (var item in l)
            {
                bool alreadyAccepted = !string.IsNullOrEmpty(item.processo);
                if (ckbAll.Checked == false && alreadyAccepted)
                {
                    continue;
                }
                if (ckbRejeitados.Checked == false && item.entry.Rejeitado)
                {
                    continue;
                }
                // Both the name and the search text are upper-cased and passed through
                // StripAccents before the substring test, so case is ignored.
                if (!string.IsNullOrEmpty(txtPesquisa.Text) && !StringExt.StripAccents(item.entry.Nome.ToUpper()).Contains(StringExt.StripAccents(txtPesquisa.Text.ToUpper())))
                {
                    continue;
                }
                var lInfo = new List<string>();
                lInfo.Add(item.entry.Nome);
                lInfo.Add("");
                lInfo.Add("Data da transferência: " + item.entry.DataTransferencia.To_ddmmyyyyhhmmss());
                lInfo.Add("Enviado de: " + item.entry.CodEscolaOrigem + " - " + item.entry.NomeEscolaOrigem);
                lInfo.Add("Incluiu habilitações: " + (string.IsNullOrEmpty(item.entry.Habilitacoes) ? "Não" : "Sim"));
                lInfo.Add("Incluiu percurso: " + (string.IsNullOrEmpty(item.entry.Percurso) ? "Não" : "Sim"));
                lInfo.Add("Registo criado a: " + item.entry.CreatedOn.To_ddmmyyyyhhmmss(""));
                lInfo.Add("Criado por transferência: " + (item.entry.Aceite ? "Sim" : "Não"));

                // The reject icon appears only on requests that are neither rejected nor accepted.
                // DG_CellClick applies the same test before offering rejection.
                AssemblyResourceHandle icon = MyResources.GetIcon(MyResourcesIcons.Delete);
                if (item.entry.Rejeitado || item.entry.Aceite)
                {
                    icon = null;
                }
                // Values follow the column order: indicator, date, file number, details text, an
                // unticked check box and the reject icon.
                object[] body = { "", item.entry.DataTransferencia.To_ddmmyyyyhhmmss(), item.processo, string.Join(Environment.NewLine, lInfo), false, icon };
                int i = DG.Rows.Add(body);
                DG.Rows[i].Tag = item;
                // Already accepted rows cannot be ticked for acceptance again.
                DG.Rows[i].Cells[dgtCheck.Index].ReadOnly = alreadyAccepted;
                if (alreadyAccepted)
                {
                    DG.Rows[i].Cells[dgtIndicator.Index].Style.BackColor = System.Drawing.Color.Green;
                    DG.Rows[i].Cells[dgtIndicator.Index].Style.SelectionBackColor = System.Drawing.Color.Green;
                }
                DG.AutoResizeRow(i);
            }
        }

        private void btReceber_Click(object sender, EventArgs e)
        {
            var l = new List<ReceivedStudentDTO>();
            foreach (DataGridViewRow item in DG.Rows)
            {
                // The cast relies on every check cell holding a bool, and each row is added with
                // false.
                if ((bool)item.Cells[dgtCheck.Index].Value)
                {
                    l.Add(item.Tag as ReceivedStudentDTO);
                }
            }
            if (l.Any())
            {
                Service.AcceptStudents(l);
                PreencheGrelha();
            }
            // This message is shown even when nothing was ticked, reporting a count of 0.
            MyMsg.W("Foram aceites/criados " + l.Count() + " alunos.");
        }

        private void ckbAll_CheckedChanged(object sender, EventArgs e)
        {
            PreencheGrelha();
        }

        private void DG_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != dgtRejeitar.Index)
            {
                return;
            }
            // The request is read from DG.CurrentRow, and RejeitaRegisto acts on CurrentRow again
            // after the confirmation.
            var item = DG.CurrentRow.Tag as ReceivedStudentDTO;
            if (item.entry.Rejeitado || item.entry.Aceite)
            {
                return;
            }
            // RejeitaRegisto is passed as the callback of the yes/no question.
            MyMsg.YN("Rejeitar o pedido?", RejeitaRegisto);
        }

        private void RejeitaRegisto()
        {
            // The Tag is replaced with the DTO returned by RejeitaPedido. The row text and
            // lEntries are not updated here.
            DG.CurrentRow.Tag = Service.RejeitaPedido(DG.CurrentRow.Tag as ReceivedStudentDTO);
            if (!ckbRejeitados.Checked)
            {
                // When rejected requests are hidden, the row is removed directly instead of
                // redrawing the grid.
                DG.Rows.Remove(DG.CurrentRow);
            }
        }

        private void txtPesquisa_TextChanged(object sender, EventArgs e)
        {
            PreencheGrelha();
        }

        private void ckbRejeitados_CheckedChanged(object sender, EventArgs e)
        {
            PreencheGrelha();
        }
    }
}
