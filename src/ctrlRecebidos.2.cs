/*
 * Shows received student transfer requests in a grid and lets the user accept the ticked ones or
 * reject one at a time. Populate loads the entries from the service into lEntries. The two
 * checkboxes and the name search redraw the grid from that list through PreencheGrelha, without
 * calling the service again. Each row keeps its DTO in Tag, which the accept button and the reject
 * click read back. Populate must run before any filter handler, because PreencheGrelha reads
 * lEntries.
 */
using LandaRia.EmbeddedResources;
using MilaLia.Core;
using EnsinoBasico;
using MilaLia.Core.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Gizmox.WebGUI.Forms;
using StudentSender.DTO;
using MilaLia.Core.Web;

namespace StudentSender {
	public partial class ctrlRecebidos : UserControlBase {
		private List<ReceivedStudentDTO> lEntries;

		public ctrlRecebidos() {
			InitializeComponent();
		}

		public void Populate() {
			lEntries = Service.GetReceivedStudents();

			PreencheGrelha();
		}


		private void PreencheGrelha() {
			DG.Rows.Clear();

			// Ordenar os pendentes pela data, os indefinidos também pela data mas são mostrados em segundo lugar
			List<ReceivedStudentDTO> entradas = lEntries.FindAll(x => string.IsNullOrEmpty(x.processo)).OrderByDescending(x => x.entry.DataTransferencia).ToList();
			entradas.AddRange(lEntries.FindAll(x => !string.IsNullOrEmpty(x.processo)).OrderByDescending(x => x.entry.DataTransferencia).ToList());

			DG.RowsDefaultCellStyle.WrapMode = DataGridViewTriState.True;

		foreach (var entrada in entradas) {
			var alreadyAccepted = !string.IsNullOrEmpty(entrada.processo);
				// With ckbAll unchecked the test below becomes "skip if alreadyAccepted", so only
				// pending entries show; with it checked nothing is skipped here.
				if (ckbAll.Checked) {
				} else {
					if (!alreadyAccepted == ckbAll.Checked) continue;
				}
				if (!ckbRejeitados.Checked && entrada.entry.Rejeitado) continue;
				// Case- and accent-insensitive substring match on the name; empty search text
				// keeps every entry.
				if (!string.IsNullOrEmpty(txtPesquisa.Text) && 
					!StringExt.StripAccents(entrada.entry.Nome.ToUpper()).Contains(StringExt.StripAccents(txtPesquisa.Text.ToUpper()))) continue;
				List<string> lInfo = new List<string>();
				lInfo.Add(entrada.entry.Nome);
				lInfo.Add("");
				lInfo.Add("Data da transferência: " + entrada.entry.DataTransferencia.To_ddmmyyyyhhmmss());
				lInfo.Add("Enviado de: " + entrada.entry.CodEscolaOrigem + " - " + entrada.entry.NomeEscolaOrigem);
                lInfo.Add("Incluiu habilitações: " + (string.IsNullOrEmpty(entrada.entry.Habilitacoes) ? "Não" : "Sim"));
                lInfo.Add("Incluiu percurso: " + (string.IsNullOrEmpty(entrada.entry.Percurso) ? "Não" : "Sim"));
				lInfo.Add("Registo criado a: " + entrada.entry.CreatedOn.To_ddmmyyyyhhmmss(""));
				lInfo.Add("Criado por transferência: " + (entrada.entry.Aceite ? "Sim" : "Não"));
				var reject = MyResources.GetIcon(MyResourcesIcons.remove_16);
				// No reject icon for entries already rejected or accepted, the same cases
				// DG_CellClick ignores.
				if (entrada.entry.Rejeitado || entrada.entry.Aceite) reject = null;
				// Values follow the column order: indicator, date, processo, info text, unticked
				// checkbox, icon.
				int lineIndex = DG.Rows.Add(new object[] { "", entrada.entry.DataTransferencia.To_ddmmyyyyhhmmss(), entrada.processo,
					string.Join(Environment.NewLine, lInfo), false, reject
				});
				DG.Rows[lineIndex].Tag = entrada;
				DataGridViewCell cell = DG.Rows[lineIndex].Cells[dgtCheck.Index];
				// Entries with a processo get a locked checkbox and a green indicator cell.
				cell.ReadOnly = alreadyAccepted;
				if (alreadyAccepted) {
					DG.Rows[lineIndex].Cells[dgtIndicator.Index].Style.BackColor = Color.Green;
					DG.Rows[lineIndex].Cells[dgtIndicator.Index].Style.SelectionBackColor = Color.Green;
				}
				DG.AutoResizeRow(lineIndex);
			}
		}

		private void btReceber_Click(object sender, EventArgs e) {
			List<ReceivedStudentDTO> selTransfers = new List<ReceivedStudentDTO>();
			foreach (DataGridViewRow r in DG.Rows) {
				// The bool cast works because PreencheGrelha puts false in this cell for every
				// row.
				if ((bool)r.Cells[dgtCheck.Index].Value) selTransfers.Add(r.Tag as ReceivedStudentDTO);
			}
			if (selTransfers.Any()) {
				Service.AcceptStudents(selTransfers);
				PreencheGrelha();
			}
			// Shown even when nothing was ticked, reporting zero.
			EnsinoBasico.MyMsg.W("Foram aceites/criados " + selTransfers.Count() + " alunos.");
		}

		private void ckbAll_CheckedChanged(object sender, EventArgs e) {
			PreencheGrelha();
		}

		private void DG_CellClick(object sender, DataGridViewCellEventArgs e) {
			if (e.ColumnIndex != dgtRejeitar.Index) return;
			ReceivedStudentDTO r = DG.CurrentRow.Tag as ReceivedStudentDTO;
			if (r.entry.Rejeitado || r.entry.Aceite) return;
			// RejeitaRegisto runs only if the user confirms, and it acts on whichever row is
			// current at that moment.
			EnsinoBasico.MyMsg.YN("Rejeitar o pedido?", RejeitaRegisto);
		}

		private void RejeitaRegisto() {
			DG.CurrentRow.Tag = Service.RejeitaPedido(DG.CurrentRow.Tag as ReceivedStudentDTO);
			// The row is removed only while rejected entries are hidden; otherwise it stays with
			// the updated Tag.
			if (!ckbRejeitados.Checked) DG.Rows.Remove(DG.CurrentRow);
		}

		private void txtPesquisa_TextChanged(object sender, EventArgs e) {
			PreencheGrelha();
		}

		private void ckbRejeitados_CheckedChanged(object sender, EventArgs e) {
			PreencheGrelha();
		}
	}
}
