using Gizmox.WebGUI.Forms;
namespace StudentSender
{
    partial class ctrlRecebidos
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var dataGridViewCellStyle1 = new DataGridViewCellStyle();
            var dataGridViewCellStyle2 = new DataGridViewCellStyle();
            var dataGridViewCellStyle3 = new DataGridViewCellStyle();
            var dataGridViewCellStyle4 = new DataGridViewCellStyle();
            var dataGridViewCellStyle5 = new DataGridViewCellStyle();
            var dataGridViewCellStyle6 = new DataGridViewCellStyle();
            this.panel1 = new Panel();
            this.label1 = new Label();
            this.txtPesquisa = new TextBox();
            this.ckbRejeitados = new CheckBox();
            this.ckbAll = new CheckBox();
            this.btReceber = new Button();
            this.DG = new DataGridView();
            this.dgtIndicator = new DataGridViewTextBoxColumn();
            this.dgtData = new DataGridViewTextBoxColumn();
            this.dgtProcesso = new DataGridViewTextBoxColumn();
            this.dgtNome = new DataGridViewTextBoxColumn();
            this.dgtCheck = new DataGridViewCheckBoxColumn();
            this.dgtRejeitar = new DataGridViewImageColumn();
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
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(989, 33);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Trebuchet MS", 8.25F);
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
            this.txtPesquisa.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txtPesquisa.Location = new System.Drawing.Point(470, 6);
            this.txtPesquisa.Name = "txtPesquisa";
            this.txtPesquisa.Size = new System.Drawing.Size(362, 20);
            this.txtPesquisa.TabIndex = 3;
            this.txtPesquisa.TextChanged += new System.EventHandler(this.txtPesquisa_TextChanged);
            // 
            // ckbRejeitados
            // 
            this.ckbRejeitados.BorderColor = new Gizmox.WebGUI.Forms.BorderColor(System.Drawing.Color.Black);
            this.ckbRejeitados.BorderStyle = Gizmox.WebGUI.Forms.BorderStyle.Solid;
            this.ckbRejeitados.BorderWidth = new Gizmox.WebGUI.Forms.BorderWidth(0, 0, 1, 0);
            this.ckbRejeitados.CustomTemplate = "TemporarioCheckBox";
            this.ckbRejeitados.Font = new System.Drawing.Font("Trebuchet MS", 8.25F);
            this.ckbRejeitados.Location = new System.Drawing.Point(217, 5);
            this.ckbRejeitados.Name = "ckbRejeitados";
            this.ckbRejeitados.Size = new System.Drawing.Size(205, 24);
            this.ckbRejeitados.TabIndex = 2;
            this.ckbRejeitados.Text = "Mostrar também pedidos rejeitados";
            this.ckbRejeitados.CheckedChanged += new System.EventHandler(this.ckbRejeitados_CheckedChanged);
            // 
            // ckbAll
            // 
            this.ckbAll.BorderColor = new Gizmox.WebGUI.Forms.BorderColor(System.Drawing.Color.Black);
            this.ckbAll.BorderStyle = Gizmox.WebGUI.Forms.BorderStyle.Solid;
            this.ckbAll.BorderWidth = new Gizmox.WebGUI.Forms.BorderWidth(0, 0, 1, 0);
            this.ckbAll.CustomTemplate = "TemporarioCheckBox";
            this.ckbAll.Font = new System.Drawing.Font("Trebuchet MS", 8.25F);
            this.ckbAll.Location = new System.Drawing.Point(5, 5);
            this.ckbAll.Name = "ckbAll";
            this.ckbAll.Size = new System.Drawing.Size(204, 24);
            this.ckbAll.TabIndex = 2;
            this.ckbAll.Text = "Mostrar também pedidos já aceites";
            this.ckbAll.CheckedChanged += new System.EventHandler(this.ckbAll_CheckedChanged);
            // 
            // btReceber
            // 
            this.btReceber.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btReceber.BackColor = System.Drawing.Color.White;
            this.btReceber.CustomStyle = "F";
            this.btReceber.CustomTemplate = "BtSoTexto";
            this.btReceber.FlatStyle = FlatStyle.Flat;
            this.btReceber.Font = new System.Drawing.Font("Trebuchet MS", 8.25F);
            this.btReceber.Location = new System.Drawing.Point(841, 5);
            this.btReceber.Name = "btReceber";
            this.btReceber.Size = new System.Drawing.Size(148, 23);
            this.btReceber.TabIndex = 1;
            this.btReceber.Text = "Aceitar/Criar alunos";
            this.btReceber.Click += new System.EventHandler(this.btReceber_Click);
            // 
            // DG
            // 
            this.DG.AllowDrag = false;
            this.DG.AllowUserToAddRows = false;
            this.DG.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DG.Columns.AddRange(new DataGridViewColumn[] {
            this.dgtIndicator,
            this.dgtData,
            this.dgtProcesso,
            this.dgtNome,
            this.dgtCheck,
            this.dgtRejeitar});
            this.DG.CustomTemplate = "TemporarioNovoStyle";
            this.DG.Dock = DockStyle.Fill;
            this.DG.Location = new System.Drawing.Point(0, 33);
            this.DG.Name = "DG";
            this.DG.RowHeadersVisible = false;
            this.DG.RowTemplate.DefaultCellStyle.FormatProvider = new System.Globalization.CultureInfo("pt-PT");
            this.DG.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.DG.Size = new System.Drawing.Size(989, 442);
            this.DG.TabIndex = 0;
            this.DG.CellClick += new DataGridViewCellEventHandler(this.DG_CellClick);
            // 
            // dgtIndicator
            // 
            this.dgtIndicator.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgtIndicator.HeaderText = " ";
            this.dgtIndicator.Name = "dgtIndicator";
            this.dgtIndicator.ReadOnly = true;
            this.dgtIndicator.Width = 10;
            // 
            // dgtData
            // 
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.FormatProvider = new System.Globalization.CultureInfo("pt-PT");
            this.dgtData.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgtData.HeaderText = "Data";
            this.dgtData.Name = "dgtData";
            this.dgtData.ReadOnly = true;
            this.dgtData.Width = 65;
            // 
            // dgtProcesso
            // 
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.FormatProvider = new System.Globalization.CultureInfo("pt-PT");
            this.dgtProcesso.DefaultCellStyle = dataGridViewCellStyle3;
            this.dgtProcesso.HeaderText = "N.º processo na minha escola";
            this.dgtProcesso.Name = "dgtProcesso";
            this.dgtProcesso.ReadOnly = true;
            this.dgtProcesso.Width = 180;
            // 
            // dgtNome
            // 
            this.dgtNome.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dgtNome.DefaultCellStyle = dataGridViewCellStyle4;
            this.dgtNome.HeaderText = "Nome do aluno e informação da transferência";
            this.dgtNome.Name = "dgtNome";
            this.dgtNome.ReadOnly = true;
            // 
            // dgtCheck
            // 
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.NullValue = false;
            this.dgtCheck.DefaultCellStyle = dataGridViewCellStyle5;
            this.dgtCheck.HeaderText = " ";
            this.dgtCheck.Name = "dgtCheck";
            this.dgtCheck.Width = 30;
            // 
            // dgtRejeitar
            // 
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle6.NullValue = null;
            this.dgtRejeitar.DefaultCellStyle = dataGridViewCellStyle6;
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

        private Panel panel1;
        private DataGridView DG;
        private DataGridViewTextBoxColumn dgtData;
        private DataGridViewTextBoxColumn dgtProcesso;
        private DataGridViewTextBoxColumn dgtNome;
        private DataGridViewCheckBoxColumn dgtCheck;
        private Button btReceber;
        private CheckBox ckbAll;
        private DataGridViewTextBoxColumn dgtIndicator;
        private DataGridViewImageColumn dgtRejeitar;
        private Label label1;
        private TextBox txtPesquisa;
        private CheckBox ckbRejeitados;
    }
}
