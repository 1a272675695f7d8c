/*
 * Searches schools by MISI code or by name and gives the clicked school to a callback. Populate
 * stores that callback. The search button and Enter in the text box both run the same search,
 * which fills the grid with one row per school and keeps each School in its row's Tag. A click on
 * a data row closes the form and passes that School on, so Populate must be called before any row
 * is clicked.
 */
using System;
using System.Collections.Generic;
using EnsinoBasico;
using Gizmox.WebGUI.Forms;
using MilaLia.Core.Web;
using static StudentSender.Service.Response;

namespace StudentSender
{
	/// <summary>
	/// Popup that searches the school directory by code or name and hands the picked school to the
	/// callback given to Populate.
	/// </summary>
	public class JPesquisarEscola : FormBase
	{
		#region Construtores
		public JPesquisarEscola()
		{
			InitializeComponent();
		}
		#endregion Construtores

		#region Campos

		private Action<School> myRecebeEscola;

		#endregion Campos

		public void Populate(Action<School> recebeEscola)
		{
			myRecebeEscola = recebeEscola;
			this.txtPesquisa.Focus();
		}

		#region Eventos
		private void btPesquisar_Click(object sender, EventArgs e)
		{
			// Cleared before the check, so an empty search also empties the previous results.
			DG.Rows.Clear();
			if (string.IsNullOrWhiteSpace(txtPesquisa.Text))
			{
				MyMsg.W("Indique o código ou o nome da escola.");
				return;
			}
			// The text is searched as a code and, when nothing has that code, as part of a name.
			var resp = Service.GetURLs(txtPesquisa.Text.Trim(), string.Empty);
			if (resp?.Data == null || resp.Data.Count == 0)
				resp = Service.GetURLs(string.Empty, txtPesquisa.Text.Trim());
			// When both lookups fail or return nothing, the grid stays empty and no message is
			// shown.
			foreach (School esc in resp?.Data ?? new List<School>())
			{
				int idx = DG.Rows.Add(new object[] { esc.CodMISI, esc.SchoolName });
				// The School rides in the Tag so the click handler can hand back the whole record,
				// not just the two cells shown.
				DG.Rows[idx].Tag = esc;
			}
		}

		private void txtPesquisa_EnterKeyDown(object objSender, KeyEventArgs objArgs)
		{
			// Passes null event args, which btPesquisar_Click does not read.
			btPesquisar_Click(this.btPesquisar, null);
		}

		private void DG_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			// RowIndex is -1 for the header row, which holds no school.
			if (e.RowIndex < 0) return;
			var esc = DG.Rows[e.RowIndex].Tag as School;
			Close();
			myRecebeEscola(esc);
		}
		#endregion Eventos

		#region Designer

		private Gizmox.WebGUI.Forms.DataGridView DG;
		private Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn dgtCodEscola;
		private Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn dgtNome;
		private Gizmox.WebGUI.Forms.Label label1;
		private Gizmox.WebGUI.Forms.TextBox txtPesquisa;
		private Gizmox.WebGUI.Forms.Button btPesquisar;

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.DG = new Gizmox.WebGUI.Forms.DataGridView();
			this.dgtCodEscola = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
			this.dgtNome = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
			this.label1 = new Gizmox.WebGUI.Forms.Label();
			this.txtPesquisa = new Gizmox.WebGUI.Forms.TextBox();
			this.btPesquisar = new Gizmox.WebGUI.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.DG)).BeginInit();
			this.SuspendLayout();
			// 
			// DG
			// 
			this.DG.AllowDrag = false;
			this.DG.AllowUserToAddRows = false;
			this.DG.ColumnHeadersHeightSizeMode = Gizmox.WebGUI.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.DG.Columns.AddRange(new Gizmox.WebGUI.Forms.DataGridViewColumn[] {
				this.dgtCodEscola,
				this.dgtNome});
			this.DG.CustomTemplate = "TemporarioNovoStyle";
			this.DG.Location = new System.Drawing.Point(12, 60);
			this.DG.Name = "DG";
			this.DG.RowHeadersVisible = false;
			this.DG.SelectionMode = Gizmox.WebGUI.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.DG.Size = new System.Drawing.Size(560, 260);
			this.DG.TabIndex = 2;
			this.DG.UseInternalPaging = false;
			this.DG.CellClick += new Gizmox.WebGUI.Forms.DataGridViewCellEventHandler(this.DG_CellClick);
			// 
			// dgtCodEscola
			// 
			this.dgtCodEscola.HeaderText = "Código MISI";
			this.dgtCodEscola.Name = "dgtCodEscola";
			this.dgtCodEscola.ReadOnly = true;
			// 
			// dgtNome
			// 
			this.dgtNome.AutoSizeMode = Gizmox.WebGUI.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dgtNome.HeaderText = "Escola";
			this.dgtNome.Name = "dgtNome";
			this.dgtNome.ReadOnly = true;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(15, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(400, 18);
			this.label1.TabIndex = 1;
			this.label1.Text = "Código MISI ou nome da escola (clique numa linha para a escolher).";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtPesquisa
			// 
			this.txtPesquisa.AllowDrag = false;
			this.txtPesquisa.Location = new System.Drawing.Point(12, 33);
			this.txtPesquisa.Name = "txtPesquisa";
			this.txtPesquisa.Size = new System.Drawing.Size(482, 20);
			this.txtPesquisa.TabIndex = 0;
			this.txtPesquisa.EnterKeyDown += new Gizmox.WebGUI.Forms.KeyEventHandler(this.txtPesquisa_EnterKeyDown);
			// 
			// btPesquisar
			// 
			this.btPesquisar.BackColor = System.Drawing.Color.White;
			this.btPesquisar.CustomStyle = "F";
			this.btPesquisar.CustomTemplate = "already_styled";
			this.btPesquisar.FlatStyle = Gizmox.WebGUI.Forms.FlatStyle.Flat;
			this.btPesquisar.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btPesquisar.Location = new System.Drawing.Point(502, 31);
			this.btPesquisar.Name = "btPesquisar";
			this.btPesquisar.Size = new System.Drawing.Size(70, 23);
			this.btPesquisar.TabIndex = 1;
			this.btPesquisar.Text = "Pesquisar";
			this.btPesquisar.Click += new System.EventHandler(this.btPesquisar_Click);
			// 
			// JPesquisarEscola
			// 
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtPesquisa);
			this.Controls.Add(this.btPesquisar);
			this.Controls.Add(this.DG);
			this.CustomTemplate = "PopUpMove";
			this.FormBorderStyle = Gizmox.WebGUI.Forms.FormBorderStyle.Sizable;
			this.Size = new System.Drawing.Size(590, 360);
			this.Text = "Pesquisar escola";
			((System.ComponentModel.ISupportInitialize)(this.DG)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion Designer
	}
}
