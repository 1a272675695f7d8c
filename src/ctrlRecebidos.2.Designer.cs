using Gizmox.WebGUI.Forms;

using System;
using Gizmox.WebGUI.Common;
namespace StudentSender
{
	partial class ctrlRecebidos
	{
		/// <summary> 
		/// Variável de designer necessária.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Limpar os recursos que estão a ser usados.
		/// </summary>
		/// <param name="disposing">true se for necessário desfazer os recursos geridos; caso contrário, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Código gerado pelo Gizmox WebGUI
		/// <summary>
		/// Método necessário para suporte do Gizmox WebGUI. Não o altere
		/// o conteúdo deste método com o editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			Gizmox.WebGUI.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new Gizmox.WebGUI.Forms.DataGridViewCellStyle();
			Gizmox.WebGUI.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new Gizmox.WebGUI.Forms.DataGridViewCellStyle();
			this.panel1 = new Gizmox.WebGUI.Forms.Panel();
			this.label1 = new Gizmox.WebGUI.Forms.Label();
			this.txtPesquisa = new Gizmox.WebGUI.Forms.TextBox();
			this.ckbRejeitados = new Gizmox.WebGUI.Forms.CheckBox();
			this.ckbAll = new Gizmox.WebGUI.Forms.CheckBox();
			this.btReceber = new Gizmox.WebGUI.Forms.Button();
			this.DG = new Gizmox.WebGUI.Forms.DataGridView();
			this.dgtIndicator = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
			this.dgtData = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
			this.dgtProcesso = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
			this.dgtNome = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
			this.dgtCheck = new Gizmox.WebGUI.Forms.DataGridViewCheckBoxColumn();
			this.dgtRejeitar = new Gizmox.WebGUI.Forms.DataGridViewImageColumn();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.DG)).BeginInit();
			this.SuspendLayout();
			//
			// panel1
			//
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.txtPesquisa);
			this.panel1.Controls.Add(this.ckbRejeitados);
			this.panel1.Controls.Add(this.ckbAll);
			this.panel1.Controls.Add(this.btReceber);
			this.panel1.Dock = Gizmox.WebGUI.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(989, 33);
			this.panel1.TabIndex = 0;
			//
			// label1
			//
			this.label1.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Regular))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(428, 5);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(39, 24);
			this.label1.TabIndex = 4;
			this.label1.Text = "Nome";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// txtPesquisa
			//
			this.txtPesquisa.AllowDrag = false;
			this.txtPesquisa.Anchor = ((Gizmox.WebGUI.Forms.AnchorStyles)(((Gizmox.WebGUI.Forms.AnchorStyles.Top | Gizmox.WebGUI.Forms.AnchorStyles.Left) | Gizmox.WebGUI.Forms.AnchorStyles.Right)));
			this.txtPesquisa.Location = new System.Drawing.Point(470, 6);
			this.txtPesquisa.Name = "txtPesquisa";
			this.txtPesquisa.Size = new System.Drawing.Size(362, 20);
			this.txtPesquisa.TabIndex = 3;
			this.txtPesquisa.TextChanged += new System.EventHandler(txtPesquisa_TextChanged);
			//
			// ckbRejeitados
			//
			this.ckbRejeitados.BorderColor = new Gizmox.WebGUI.Forms.BorderColor(System.Drawing.Color.Black);
			this.ckbRejeitados.BorderStyle = Gizmox.WebGUI.Forms.BorderStyle.FixedSingle;
			this.ckbRejeitados.BorderWidth = new Gizmox.WebGUI.Forms.BorderWidth(0, 0, 1, 0);
			this.ckbRejeitados.CustomTemplate = "TemporarioCheckBox";
			this.ckbRejeitados.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Regular))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ckbRejeitados.Location = new System.Drawing.Point(217, 5);
			this.ckbRejeitados.Name = "ckbRejeitados";
			this.ckbRejeitados.Size = new System.Drawing.Size(205, 24);
			this.ckbRejeitados.TabIndex = 2;
			this.ckbRejeitados.Text = "Mostrar também pedidos rejeitados";
			this.ckbRejeitados.CheckedChanged += new System.EventHandler(ckbRejeitados_CheckedChanged);
			//
			// ckbAll
			//
			this.ckbAll.BorderColor = new Gizmox.WebGUI.Forms.BorderColor(System.Drawing.Color.Black);
			this.ckbAll.BorderStyle = Gizmox.WebGUI.Forms.BorderStyle.FixedSingle;
			this.ckbAll.BorderWidth = new Gizmox.WebGUI.Forms.BorderWidth(0, 0, 1, 0);
			this.ckbAll.CustomTemplate = "TemporarioCheckBox";
			this.ckbAll.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Regular))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ckbAll.Location = new System.Drawing.Point(5, 5);
			this.ckbAll.Name = "ckbAll";
			this.ckbAll.Size = new System.Drawing.Size(204, 24);
			this.ckbAll.TabIndex = 2;
			this.ckbAll.Text = "Mostrar também pedidos já aceites";
			this.ckbAll.CheckedChanged += new System.EventHandler(ckbAll_CheckedChanged);
			//
			// btReceber
			//
			this.btReceber.Anchor = ((Gizmox.WebGUI.Forms.AnchorStyles)((Gizmox.WebGUI.Forms.AnchorStyles.Top | Gizmox.WebGUI.Forms.AnchorStyles.Right)));
			this.btReceber.BackColor = System.Drawing.Color.White;
			this.btReceber.CustomStyle = "F";
			this.btReceber.CustomTemplate = "already_styled";
			this.btReceber.FlatStyle = Gizmox.WebGUI.Forms.FlatStyle.Flat;
			this.btReceber.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Regular))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btReceber.Location = new System.Drawing.Point(841, 5);
			this.btReceber.Name = "btReceber";
			this.btReceber.Size = new System.Drawing.Size(148, 23);
			this.btReceber.TabIndex = 1;
			this.btReceber.Text = "Aceitar/Criar alunos";
			this.btReceber.Click += new System.EventHandler(btReceber_Click);
			//
			// DG
			//
			this.DG.AllowDrag = false;
			this.DG.AllowUserToAddRows = false;
			this.DG.ColumnHeadersHeightSizeMode = Gizmox.WebGUI.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.DG.Columns.AddRange(new Gizmox.WebGUI.Forms.DataGridViewColumn[] {
			this.dgtIndicator,
			this.dgtData,
			this.dgtProcesso,
			this.dgtNome,
			this.dgtCheck,
			this.dgtRejeitar});
			this.DG.CustomTemplate = "TemporarioNovoStyle";
			this.DG.Dock = Gizmox.WebGUI.Forms.DockStyle.Fill;
			this.DG.Location = new System.Drawing.Point(0, 33);
			this.DG.Name = "DG";
			this.DG.RowHeadersVisible = false;
			this.DG.RowTemplate.DefaultCellStyle.FormatProvider = new System.Globalization.CultureInfo("pt-PT");
			this.DG.SelectionMode = Gizmox.WebGUI.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.DG.Size = new System.Drawing.Size(989, 442);
			this.DG.TabIndex = 0;
			this.DG.CellClick += new Gizmox.WebGUI.Forms.DataGridViewCellEventHandler(DG_CellClick);
			//
			// dgtIndicator
			//
			this.dgtIndicator.HeaderText = " ";
			this.dgtIndicator.Name = "dgtIndicator";
			this.dgtIndicator.ReadOnly = true;
			this.dgtIndicator.Width = 10;
			//
			// dgtData
			//
			dataGridViewCellStyle1.Alignment = Gizmox.WebGUI.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle1.FormatProvider = new System.Globalization.CultureInfo("pt-PT");
			this.dgtData.DefaultCellStyle = dataGridViewCellStyle1;
			this.dgtData.HeaderText = "Data";
			this.dgtData.Name = "dgtData";
			this.dgtData.ReadOnly = true;
			this.dgtData.Width = 65;
			//
			// dgtProcesso
			//
			dataGridViewCellStyle2.Alignment = Gizmox.WebGUI.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle2.FormatProvider = new System.Globalization.CultureInfo("pt-PT");
			this.dgtProcesso.DefaultCellStyle = dataGridViewCellStyle2;
			this.dgtProcesso.HeaderText = "N.º processo na minha escola";
			this.dgtProcesso.Name = "dgtProcesso";
			this.dgtProcesso.ReadOnly = true;
			this.dgtProcesso.Width = 180;
			//
			// dgtNome
			//
			this.dgtNome.AutoSizeMode = Gizmox.WebGUI.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dgtNome.HeaderText = "Nome do aluno e informação da transferência";
			this.dgtNome.Name = "dgtNome";
			this.dgtNome.ReadOnly = true;
			//
			// dgtCheck
			//
			this.dgtCheck.HeaderText = " ";
			this.dgtCheck.Name = "dgtCheck";
			this.dgtCheck.Width = 30;
			//
			// dgtRejeitar
			//
			this.dgtRejeitar.HeaderText = " ";
			this.dgtRejeitar.Name = "dgtRejeitar";
			this.dgtRejeitar.ToolTipText = "Rejeitar";
			this.dgtRejeitar.Width = 25;
			//
			// ctrlRecebidos
			//
			this.Controls.Add(this.DG);
			this.Controls.Add(this.panel1);
			this.Size = new System.Drawing.Size(989, 475);
			this.Text = "ctrlEnviar";
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.DG)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
		private Gizmox.WebGUI.Forms.Panel panel1;
		private Gizmox.WebGUI.Forms.DataGridView DG;
		private Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn dgtData;
		private Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn dgtProcesso;
		private Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn dgtNome;
		private Gizmox.WebGUI.Forms.DataGridViewCheckBoxColumn dgtCheck;
		private Gizmox.WebGUI.Forms.Button btReceber;
		private Gizmox.WebGUI.Forms.CheckBox ckbAll;
		private Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn dgtIndicator;
		private Gizmox.WebGUI.Forms.DataGridViewImageColumn dgtRejeitar;
		private Gizmox.WebGUI.Forms.Label label1;
		private Gizmox.WebGUI.Forms.TextBox txtPesquisa;
		private Gizmox.WebGUI.Forms.CheckBox ckbRejeitados;
	}
}
