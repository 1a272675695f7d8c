/*
 * Loads students by process number, lets the user give each one a destination school code, and
 * hands the list back to the caller, optionally recording the transfers first. Aplicar fills the
 * grid with one row per student, and each row's Tag holds a PickedStudent. Clicking a code cell
 * opens a school search, and the chosen school goes to every row ticked in the first column.
 * Transferir copies the grid's checkboxes into those tags, then chains yes/no and date prompts
 * through callbacks; each path that reaches EndProcess passes myResult to the callback given to
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using EnsinoBasico;
using Gizmox.WebGUI.Common;
using Gizmox.WebGUI.Forms;
using GalmelioAlunos.EmbeddedResources;
using GalmelioDal.DALIDENT;
using MilaLia.Core.Web;
using GalmelioServices.EnsinoBasico;
using static StudentSender.Service.Response;
using StudentSender.DTO;
using GalmelioServices.GLOBAL_;
using ServiceStack.Text;
using SubSonic;

namespace StudentSender
{
	public class JTransferir : FormBase
	{
		#region Construtores
		/// <summary>
		/// pickedStudents is invoked when the form ends, with the students gathered by the
		/// Transferir click.
		/// </summary>
		public JTransferir(Action<List<PickedStudent>> pickedStudents)
		{
			InitializeComponent();
			myPickedStudents = pickedStudents;
			this.txtProcessos.Focus();
		}
		#endregion Construtores

		#region Campos
		
		private Action<List<PickedStudent>> myPickedStudents;
		/// <summary>
		/// Rebuilt from scratch on each Transferir click, so it reflects rows removed or edited
		/// since an earlier click.
		/// </summary>
		private List<PickedStudent> myResult;
		
		#endregion Campos

		#region Eventos
		private void btGuardar_Click(object sender, EventArgs e)
		{
			myResult = new List<PickedStudent>();
			if (DG.Rows.Count == 0)
			{
				MyMsg.W("Não existem alunos para transferir.");
				return;
			}
			PickedStudent aux;
			foreach (DataGridViewRow r in DG.Rows)
			{
				aux = r.Tag as PickedStudent;
				// The casts hold because btAplicar_Click puts a bool in every checkbox cell; the
				// user's ticks are copied into the tag here because the grid does not update it.
				aux.Habilitacoes = (bool)r.Cells[dgtHabilitacoes.Index].Value;
				aux.Percurso = (bool)r.Cells[dgtPercurso.Index].Value;
				myResult.Add(aux);
			}

			// A missing code only asks for confirmation; students without a school stay in the
			// list.
			if (myResult.Any(x => string.IsNullOrEmpty(x.CodEscola)))
				MyMsg.YN("Existem alunos sem escola de transferência selecionada." + Environment.NewLine + "Prosseguir?", AskToChangeMatricula);
			else AskToChangeMatricula();
		}

		private void AskToChangeMatricula()
		{
			// Yes leads to the date prompt and saving; No skips saving but still closes the form
			// and returns the list.
			MyMsg.YN("Alterar a situação da matricula para TR?" + Environment.NewLine + "Terá de escolher uma data de transferência.", AskForData, EndProcess);
		}

		private void AskForData()
		{
			MyMsg.Date(ChangeMatriculas);
		}

		private void ChangeMatriculas(string data)
		{
			var dados = new List<Tuple<int, string, string>>();


			// Each tuple pairs a student's process number with the destination code and school
			// name.
			myResult.ForEach(x => dados.Add(new Tuple<int, string, string>(x.Ident.NumeroProcesso, x.CodEscola, x.Escola)));

			// DateTime.Parse reads the prompt's text with the current culture; the school year
			// comes from the session, not from the service lookup used in btAplicar_Click.
			TransferenciaAlunosService.SaveTransfernciasAlunos(dados, DateTime.Parse(data), "", "", SessionHelper.GetFromSession().AnoLectivo.Inteiro);
			EndProcess();
		}

		private void EndProcess()
		{
			Close();
			Dispose();
			// The callback runs after the form is closed and disposed and receives only myResult.
			myPickedStudents(myResult);
		}

		private void DG_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			// Header clicks have RowIndex -1 and are ignored.
			if (e.RowIndex < 0) return;
			if (e.ColumnIndex == dgtDelete.Index) DG.Rows.Remove(DG.Rows[e.RowIndex]);
			if (e.ColumnIndex == dgtCodEscola.Index)
			{
				// Ticking the clicked row makes sure it receives the chosen school even when
				// nothing else is ticked.
				DG.Rows[e.RowIndex].Cells[dgtCheck.Index].Value = true;
				// The web dialog returns at once; the search form disposes itself when it closes.
				var r = new JPesquisarEscola();
				r.Populate(RecebeEscola);
				r.ShowDialog();
			}
		}

		/// <summary>
		/// Applies the school to every ticked row, not only the clicked one; ticks are never
		/// cleared here, so those rows also change with later picks.
		/// </summary>
		private void RecebeEscola(School esc)
		{
			foreach (DataGridViewRow r in DG.Rows)
			{
				if ((bool)r.Cells[dgtCheck.Index].Value)
				{
					r.Cells[dgtCodEscola.Index].Value = esc.CodMISI;
					var aux = r.Tag as PickedStudent;
					aux.CodEscola = esc.CodMISI;
					aux.Escola = esc.SchoolName;
					aux.URL = esc.URL;
					r.Tag = aux;
				}
			}
		}

		private void btAplicar_Click(object sender, EventArgs e)
		{
			var anoletivo = new AnoLectivoService().GetAnoLectivoActivo(1);
			// label2 asks for numbers separated by space, comma or semicolon; DaListaProcessos
			// turns that text into student records for the active school year.
			List<IdentAluno> idents = Service.DaListaProcessos(txtProcessos.Text, anoletivo);
			// Clearing first makes each Aplicar replace the list, dropping school codes already
			// assigned.
			DG.Rows.Clear();
			foreach (IdentAluno ident in idents)
			{
				// Values follow the column order set in InitializeComponent: tick off, process,
				// name, three checkboxes on, empty code, delete icon.
				int idx = DG.Rows.Add(new object[] { false, ident.NumeroProcesso, ident.Nome, true, true, true, "", GalmelioAlunos.EmbeddedResources.MyResources.GetIcon(MyResourcesIcons.btnDeleteRed_nh) });
				DG.Rows[idx].Tag = new PickedStudent { Ident = ident, Habilitacoes = true, Percurso = true };
			}
		}


		private void txtProcessos_EnterKeyDown(object objSender, KeyEventArgs objArgs)
		{
			// Enter in the text box runs the same load as the Aplicar button.
			btAplicar_Click(this.btAplicar, null);
		}
		#endregion Eventos

		#region Designer

		private Gizmox.WebGUI.Forms.DataGridView DG;
		private Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn dgtProcesso;
		private Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn Nome;
		private Gizmox.WebGUI.Forms.DataGridViewCheckBoxColumn dgtIdentificacao;
		private Gizmox.WebGUI.Forms.DataGridViewCheckBoxColumn dgtPercurso;
		private Gizmox.WebGUI.Forms.DataGridViewCheckBoxColumn dgtHabilitacoes;
		private Gizmox.WebGUI.Forms.DataGridViewImageColumn dgtDelete;
		private Gizmox.WebGUI.Forms.Panel panel1;
		private Gizmox.WebGUI.Forms.Button btGuardar;
		private Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn dgtCodEscola;
		private Gizmox.WebGUI.Forms.DataGridViewCheckBoxColumn dgtCheck;
		private Gizmox.WebGUI.Forms.Label label1;
		private Gizmox.WebGUI.Forms.Button btAplicar;
		private Gizmox.WebGUI.Forms.TextBox txtProcessos;
		private Gizmox.WebGUI.Forms.Label label2;
		private Gizmox.WebGUI.Forms.Label label3;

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
			this.dgtCheck = new Gizmox.WebGUI.Forms.DataGridViewCheckBoxColumn();
			this.dgtProcesso = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
			this.Nome = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
			this.dgtIdentificacao = new Gizmox.WebGUI.Forms.DataGridViewCheckBoxColumn();
			this.dgtPercurso = new Gizmox.WebGUI.Forms.DataGridViewCheckBoxColumn();
			this.dgtHabilitacoes = new Gizmox.WebGUI.Forms.DataGridViewCheckBoxColumn();
			this.dgtCodEscola = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
			this.dgtDelete = new Gizmox.WebGUI.Forms.DataGridViewImageColumn();
			this.panel1 = new Gizmox.WebGUI.Forms.Panel();
			this.label1 = new Gizmox.WebGUI.Forms.Label();
			this.btGuardar = new Gizmox.WebGUI.Forms.Button();
			this.btAplicar = new Gizmox.WebGUI.Forms.Button();
			this.txtProcessos = new Gizmox.WebGUI.Forms.TextBox();
			this.label2 = new Gizmox.WebGUI.Forms.Label();
			this.label3 = new Gizmox.WebGUI.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.DG)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// DG
			// 
			this.DG.AllowDrag = false;
			this.DG.AllowUserToAddRows = false;
			this.DG.ColumnHeadersHeightSizeMode = Gizmox.WebGUI.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.DG.Columns.AddRange(new Gizmox.WebGUI.Forms.DataGridViewColumn[] {
				this.dgtCheck,
				this.dgtProcesso,
				this.Nome,
				this.dgtIdentificacao,
				this.dgtPercurso,
				this.dgtHabilitacoes,
				this.dgtCodEscola,
				this.dgtDelete});
			this.DG.CustomTemplate = "TemporarioNovoStyle";
			this.DG.Location = new System.Drawing.Point(12, 93);
			this.DG.Name = "DG";
			this.DG.RowTemplate.DefaultCellStyle.FormatProvider = new System.Globalization.CultureInfo("pt-PT");
			this.DG.Size = new System.Drawing.Size(929, 291);
			this.DG.TabIndex = 2;
			this.DG.UseInternalPaging = false;
			this.DG.CellClick += new Gizmox.WebGUI.Forms.DataGridViewCellEventHandler(this.DG_CellClick);
			// 
			// dgtCheck
			// 
			this.dgtCheck.HeaderText = " ";
			this.dgtCheck.Name = "dgtCheck";
			this.dgtCheck.Width = 30;
			// 
			// dgtProcesso
			// 
			this.dgtProcesso.HeaderText = "Processo";
			this.dgtProcesso.Name = "dgtProcesso";
			this.dgtProcesso.ReadOnly = true;
			// 
			// Nome
			// 
			this.Nome.AutoSizeMode = Gizmox.WebGUI.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.Nome.Name = "Nome";
			this.Nome.ReadOnly = true;
			// 
			// dgtIdentificacao
			// 
			this.dgtIdentificacao.HeaderText = "Identificação";
			this.dgtIdentificacao.Name = "dgtIdentificacao";
			this.dgtIdentificacao.ReadOnly = true;
			this.dgtIdentificacao.Width = 80;
			// 
			// dgtPercurso
			// 
			this.dgtPercurso.HeaderText = "Percurso (*)";
			this.dgtPercurso.Name = "dgtPercurso";
			this.dgtPercurso.Width = 90;
			// 
			// dgtHabilitacoes
			// 
			this.dgtHabilitacoes.HeaderText = "Habilitações (*)";
			this.dgtHabilitacoes.Name = "dgtHabilitacoes";
			this.dgtHabilitacoes.Width = 90;
			// 
			// dgtCodEscola
			// 
			this.dgtCodEscola.HeaderText = "Código MISI";
			this.dgtCodEscola.Name = "dgtCodEscola";
			this.dgtCodEscola.ToolTipText = "Duplo clique para atribuir";
			// 
			// dgtDelete
			// 
			this.dgtDelete.HeaderText = " ";
			this.dgtDelete.Name = "dgtDelete";
			this.dgtDelete.Width = 25;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.btGuardar);
			this.panel1.Dock = Gizmox.WebGUI.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(950, 44);
			this.panel1.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.Dock = Gizmox.WebGUI.Forms.DockStyle.Left;
			this.label1.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Padding = new Gizmox.WebGUI.Forms.Padding(5, 0, 0, 0);
			this.label1.Size = new System.Drawing.Size(615, 44);
			this.label1.TabIndex = 1;
			this.label1.Text = "Para enviar vários alunos para a mesma escola de destino, assinalar as respetivas linhas na 1ª coluna.\r\nDuplo clique na célula da coluna ‘Código MISI’ permite defini-lo.";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btGuardar
			// 
			this.btGuardar.Anchor = ((Gizmox.WebGUI.Forms.AnchorStyles)((Gizmox.WebGUI.Forms.AnchorStyles.Top | Gizmox.WebGUI.Forms.AnchorStyles.Right)));
			this.btGuardar.BackColor = System.Drawing.Color.White;
			this.btGuardar.CustomStyle = "F";
			this.btGuardar.CustomTemplate = "already_styled";
			this.btGuardar.FlatStyle = Gizmox.WebGUI.Forms.FlatStyle.Flat;
			this.btGuardar.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btGuardar.ForeColor = System.Drawing.Color.DarkGreen;
			this.btGuardar.Location = new System.Drawing.Point(810, 9);
			this.btGuardar.Name = "btGuardar";
			this.btGuardar.Size = new System.Drawing.Size(131, 23);
			this.btGuardar.TabIndex = 0;
			this.btGuardar.Text = "Transferir alunos";
			this.btGuardar.Click += new System.EventHandler(this.btGuardar_Click);
			// 
			// btAplicar
			// 
			this.btAplicar.Anchor = ((Gizmox.WebGUI.Forms.AnchorStyles)((Gizmox.WebGUI.Forms.AnchorStyles.Top | Gizmox.WebGUI.Forms.AnchorStyles.Right)));
			this.btAplicar.BackColor = System.Drawing.Color.White;
			this.btAplicar.CustomStyle = "F";
			this.btAplicar.CustomTemplate = "already_styled";
			this.btAplicar.FlatStyle = Gizmox.WebGUI.Forms.FlatStyle.Flat;
			this.btAplicar.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btAplicar.Location = new System.Drawing.Point(871, 65);
			this.btAplicar.Name = "btAplicar";
			this.btAplicar.Size = new System.Drawing.Size(70, 23);
			this.btAplicar.TabIndex = 0;
			this.btAplicar.Text = "Aplicar";
			this.btAplicar.Click += new System.EventHandler(this.btAplicar_Click);
			// 
			// txtProcessos
			// 
			this.txtProcessos.AllowDrag = false;
			this.txtProcessos.Location = new System.Drawing.Point(12, 67);
			this.txtProcessos.Name = "txtProcessos";
			this.txtProcessos.Size = new System.Drawing.Size(851, 20);
			this.txtProcessos.TabIndex = 4;
			this.txtProcessos.EnterKeyDown += new Gizmox.WebGUI.Forms.KeyEventHandler(this.txtProcessos_EnterKeyDown);
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(15, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(673, 18);
			this.label2.TabIndex = 1;
			this.label2.Text = "Para inserir mais do que um aluno, usar espaço, vírgula ou ponto e vírgula como separador dos números de processo.";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(15, 384);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(178, 18);
			this.label3.TabIndex = 1;
			this.label3.Text = "(*) campos de envio opcional";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// JTransferir
			// 
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtProcessos);
			this.Controls.Add(this.btAplicar);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.DG);
			this.CustomTemplate = "PopUpMove";
			this.FormBorderStyle = Gizmox.WebGUI.Forms.FormBorderStyle.Sizable;
			this.Size = new System.Drawing.Size(950, 411);
			this.Text = "Transferência de alunos para escola inovar";
			((System.ComponentModel.ISupportInitialize)(this.DG)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion Designer
	}
}
