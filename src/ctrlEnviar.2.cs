/*
 * Lists student transfer records from Service in a grid, limited to a date range with failures
 * first, and lets the user add, resend or delete them. Populate must run first, since it loads the
 * lEntries list that every redraw filters. New students arrive through the JTransferir dialog
 * callback, resends reload the whole list, and deletes drop the record from both the list and the
 * grid. Each row keeps its SendedStudent in Tag for the handlers to read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gizmox.WebGUI.Common;
using Gizmox.WebGUI.Common.Resources;
using Gizmox.WebGUI.Forms;
using System.Drawing;
using System.Globalization;
using GalmelioAlunos.EmbeddedResources;
using GalmelioMais.Core.Extensions;
using GalmelioDal.IdentOrmModel;
using GalmelioMais.Core.Web;
using StudentSender.DTO;

namespace StudentSender
{
    public class ctrlEnviar : UserControlBase
    {
        
        private System.ComponentModel.IContainer components = null;      
        /// <summary>
        /// Cache of the records from Service.GetSendedStudents; it stays null until Populate runs,
        /// and each redraw filters it rather than calling Service again.
        /// </summary>
        List<SendedStudent> lEntries;

        /// <summary>
        /// The default range spans a school year: with AnoLectivo.Inteiro 2023 the pickers show 1
        /// September 2023 to 31 August 2024.
        /// </summary>
        public ctrlEnviar()
        {
            InitializeComponent();
            dtpInicio.Value = new DateTime(EnsinoBasico.SessionHelper.GetFromSession().AnoLectivo.Inteiro, 9, 1);
            dtpFim.Value = new DateTime(EnsinoBasico.SessionHelper.GetFromSession().AnoLectivo.Inteiro + 1, 8, 31);
        }

        public void Populate()
        {
            lEntries = Service.GetSendedStudents();
            PreencheGrelha();
        }

        private void PreencheGrelha()
        {
            DG.Rows.Clear();
            // Records without CreatedOn are dropped, so they never appear whatever the range.
            var data = lEntries.FindAll(x => x.CreatedOn.HasValue && x.CreatedOn.Value.IsBetween(dtpInicio.Value, dtpFim.Value));
            // Failed records (non-empty Error) come first, then the rest, each group in
            // DataTransferencia order.
            var lOrd = data.FindAll(x => !string.IsNullOrEmpty(x.Error)).OrderBy(x => x.DataTransferencia).ToList();
            lOrd.AddRange(data.FindAll(x => string.IsNullOrEmpty(x.Error)).OrderBy(x => x.DataTransferencia).ToList());
            DG.RowsDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            foreach (SendedStudent item in lOrd)
            {
                // A row counts as sent only when Error is empty and CodEscola is set; an empty
                // Error with no CodEscola still shows as failed.
                bool bSuccessCall = string.IsNullOrEmpty(item.Error) && !string.IsNullOrEmpty(item.CodEscola);
                List<string> lInfo = new List<string>();
                lInfo.Add(item.Nome);
                #region detalhe
                if (ckbDetalhe.Checked)
                {
                    lInfo.Add("");
                    lInfo.Add("Data da transferência: " + item.DataTransferencia.To_ddmmyyyyhhmmss());
                    lInfo.Add("Enviado para: " + item.CodEscola + " - " + item.Escola);
                    lInfo.Add("Incluiu habilitações: " + (string.IsNullOrEmpty(item.Habilitacoes) ? "Não" : "Sim"));
                    lInfo.Add("Incluiu percurso: " + (string.IsNullOrEmpty(item.Percurso) ? "Não" : "Sim"));
                    lInfo.Add("Registo criado a: " + item.CreatedOn.To_ddmmyyyyhhmmss(""));
                }
                #endregion
                // The icon lands in the dgtDelete column and is cleared for sent rows, so they
                // show no delete image.
                AssemblyResourceHandle icon = MyResources.GetIcon(MyResourcesIcons.bullet_delete_16);
                if (bSuccessCall) icon = null;
                // Values follow the column order set in InitializeComponent: indicator, date,
                // processo, info text, unchecked box, icon.
                int newRow = DG.Rows.Add("", item.DataTransferencia.To_ddmmyyyyhhmmss(), item.Processo, string.Join(Environment.NewLine, lInfo), false, icon);
                DG.Rows[newRow].Tag = item;
                // Sent rows get a read-only checkbox, so only failed ones can be ticked for
                // resending.
                DG.Rows[newRow].Cells[dgtCheck.Index].ReadOnly = bSuccessCall;
                if (bSuccessCall)
                {
                    DG.Rows[newRow].Cells[dgtIndicator.Index].Style.BackColor = Color.Green;
                    DG.Rows[newRow].Cells[dgtIndicator.Index].Style.SelectionBackColor = Color.Green;
                }
                else
                {
                    DG.Rows[newRow].Cells[dgtIndicator.Index].Style.BackColor = Color.DarkRed;
                    DG.Rows[newRow].Cells[dgtIndicator.Index].Style.SelectionBackColor = Color.DarkRed;
                    // The failure reason shows as the checkbox tooltip.
                    DG.Rows[newRow].Cells[dgtCheck.Index].ToolTipText = item.Error;
                }
                DG.AutoResizeRow(newRow);
            }
        }

        private void btAdd_Click(object sender, EventArgs e)
        {
            new JTransferir(RecebeAlunos).ShowDialog();
        }

        /// <summary>
        /// Sends the students picked in the JTransferir dialog and appends the returned records to
        /// the cache, redrawing without reloading from Service.
        /// </summary>
        void RecebeAlunos(List<PickedStudent> alunos)
        {
            lEntries.AddRange(Service.SendStudents(alunos));
            PreencheGrelha();
        }

        /// <summary>
        /// Resends every ticked row that has an Error, then reloads the whole list so the redraw
        /// shows the new outcome; with nothing selected it does nothing.
        /// </summary>
        private void btEnviar_Click(object sender, EventArgs e)
        {
            List<SendedStudent> selectedErrors = new List<SendedStudent>();
            foreach (DataGridViewRow item in DG.Rows)
            {
                if ((bool)item.Cells[dgtCheck.Index].Value)
                {
                    var entry = item.Tag as SendedStudent;
                    if (string.IsNullOrEmpty(entry.Error)) continue; // Se não tem erro significa que já foi enviado
                    selectedErrors.Add(entry);
                }
            }
            if (selectedErrors.Any())
            {
                Service.SendStudents(selectedErrors);
                lEntries = Service.GetSendedStudents();
                PreencheGrelha();
            }
        }

        /// <summary>
        /// The null guard here and in both date handlers covers changes made before Populate has
        /// filled lEntries, such as the constructor setting the pickers.
        /// </summary>
        private void ckbDetalhe_CheckedChanged(object sender, EventArgs e)
        {
            if (lEntries == null) return;
            PreencheGrelha();
        }

        private void dtpInicio_ValueChanged(object sender, EventArgs e)
        {
            if (lEntries == null) return;
            PreencheGrelha();
        }

        private void dtpFim_ValueChanged(object sender, EventArgs e)
        {
            if (lEntries == null) return;
            PreencheGrelha();
        }

        /// <summary>
        /// Only clicks on dgtDelete of a row that is not sent reach the confirmation; header clicks
        /// have RowIndex -1 and are ignored, and DeleteCurrent is passed as the confirmation
        /// callback.
        /// </summary>
        private void DG_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            if (e.ColumnIndex == dgtDelete.Index)
            {
                SendedStudent item = DG.Rows[e.RowIndex].Tag as SendedStudent;
                bool bSuccessCall = string.IsNullOrEmpty(item.Error) && !string.IsNullOrEmpty(item.CodEscola);
                if (!bSuccessCall)
                {
                    EnsinoBasico.MyMsg.YN("Vai remover a transferência selecionada, a situação da matrícula do aluno não será revertida caso esta tenha sido alterada."+Environment.NewLine+"Confirma?", DeleteCurrent);
                }
            }
        }

        /// <summary>
        /// Acts on DG.CurrentRow rather than the clicked index, so it relies on the clicked row
        /// still being current; the username goes with the record to Service.DeleteTransfer.
        /// </summary>
        void DeleteCurrent()
        {
            var item = DG.CurrentRow.Tag as SendedStudent;
            if (item == null) return;
            Service.DeleteTransfer(item, EnsinoBasico.SessionHelper.GetFromSession().User.Username);
            // The entry also leaves the cached list, so a later redraw does not bring it back.
            lEntries.Remove(item);
            DG.Rows.Remove(DG.CurrentRow);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The order of Columns.AddRange fixes each column's index, which the Rows.Add values in
        /// PreencheGrelha rely on.
        /// </summary>
        private void InitializeComponent()
        {
            panel1 = new Panel();
            label1 = new Label();
            dtpInicio = new DateTimePicker();
            dtpFim = new DateTimePicker();
            ckbDetalhe = new CheckBox();
            btEnviar = new Button();
            btAdd = new Button();
            DG = new DataGridView();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            dgtIndicator = new DataGridViewTextBoxColumn();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            dgtData = new DataGridViewTextBoxColumn();
            dgtProcesso = new DataGridViewTextBoxColumn();
            dgtNome = new DataGridViewTextBoxColumn();
            dgtCheck = new DataGridViewCheckBoxColumn();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            dgtDelete = new DataGridViewImageColumn();
            panel1.SuspendLayout();
            (DG as System.ComponentModel.ISupportInitialize).BeginInit();
            SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(label1);
            this.panel1.Controls.Add(dtpInicio);
            this.panel1.Controls.Add(dtpFim);
            this.panel1.Controls.Add(ckbDetalhe);
            this.panel1.Controls.Add(btEnviar);
            this.panel1.Controls.Add(btAdd);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(898, 34);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Location = new Point(216, 5);
            this.label1.Name = "label1";
            this.label1.Size = new Size(21, 24);
            this.label1.TabIndex = 4;
            this.label1.Text = "a";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // dtpInicio
            // 
            this.dtpInicio.CalendarFirstDayOfWeek = Day.Default;
            this.dtpInicio.CustomFormat = "";
            this.dtpInicio.Format = DateTimePickerFormat.Short;
            this.dtpInicio.Location = new Point(121, 6);
            this.dtpInicio.Name = "dtpInicio";
            this.dtpInicio.Size = new Size(95, 21);
            this.dtpInicio.TabIndex = 3;
            this.dtpInicio.ValueChanged += new EventHandler(dtpInicio_ValueChanged);
            // 
            // dtpFim
            // 
            this.dtpFim.CalendarFirstDayOfWeek = Day.Default;
            this.dtpFim.CustomFormat = "";
            this.dtpFim.Format = DateTimePickerFormat.Short;
            this.dtpFim.Location = new Point(237, 6);
            this.dtpFim.Name = "dtpFim";
            this.dtpFim.Size = new Size(95, 21);
            this.dtpFim.TabIndex = 3;
            this.dtpFim.ValueChanged += new EventHandler(dtpFim_ValueChanged);
            // 
            // ckbDetalhe
            // 
            this.ckbDetalhe.BorderColor = new BorderColor(Color.Black);
            this.ckbDetalhe.BorderStyle = BorderStyle.Solid;
            this.ckbDetalhe.BorderWidth = new BorderWidth(0, 0, 1, 0);
            this.ckbDetalhe.CustomTemplate = "TemporarioCheckBox";
            this.ckbDetalhe.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.ckbDetalhe.Location = new Point(5, 5);
            this.ckbDetalhe.Name = "ckbDetalhe";
            this.ckbDetalhe.Size = new Size(109, 24);
            this.ckbDetalhe.TabIndex = 2;
            this.ckbDetalhe.Text = "Vista detalhada";
            this.ckbDetalhe.CheckedChanged += new EventHandler(ckbDetalhe_CheckedChanged);
            // 
            // btEnviar
            // 
            this.btEnviar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btEnviar.BackColor = Color.White;
            this.btEnviar.CustomStyle = "F";
            this.btEnviar.CustomTemplate = "already_styled";
            this.btEnviar.FlatStyle = FlatStyle.Flat;
            this.btEnviar.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btEnviar.Location = new Point(798, 5);
            this.btEnviar.Name = "btEnviar";
            this.btEnviar.Size = new Size(100, 23);
            this.btEnviar.TabIndex = 1;
            this.btEnviar.Text = "Enviar";
            this.btEnviar.Click += new EventHandler(btEnviar_Click);
            // 
            // btAdd
            // 
            this.btAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btAdd.BackColor = Color.White;
            this.btAdd.CustomStyle = "F";
            this.btAdd.CustomTemplate = "already_styled";
            this.btAdd.FlatStyle = FlatStyle.Flat;
            this.btAdd.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btAdd.Location = new Point(692, 5);
            this.btAdd.Name = "btAdd";
            this.btAdd.Size = new Size(100, 23);
            this.btAdd.TabIndex = 1;
            this.btAdd.Text = "Adicionar";
            this.btAdd.Click += new EventHandler(btAdd_Click);
            // 
            // DG
            // 
            this.DG.AllowDrag = false;
            this.DG.AllowUserToAddRows = false;
            this.DG.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DG.Columns.AddRange(new DataGridViewColumn[] { this.dgtIndicator, this.dgtData, this.dgtProcesso, this.dgtNome, this.dgtCheck, this.dgtDelete,this.dataGridViewTextBoxColumn1});
            this.DG.CustomTemplate = "TemporarioNovoStyle";
            this.DG.Dock = DockStyle.Fill;
            this.DG.Location = new Point(0, 34);
            this.DG.Name = "DG";
            this.DG.RowHeadersVisible = false;
            this.DG.RowTemplate.DefaultCellStyle.FormatProvider = new CultureInfo("pt-PT");
            this.DG.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.DG.Size = new Size(898, 441);
            this.DG.TabIndex = 0;
            this.DG.CellClick += new DataGridViewCellEventHandler(DG_CellClick);
            this.dgtIndicator.HeaderText = " ";
            this.dgtIndicator.Name = "dgtIndicator";
            this.dgtIndicator.ReadOnly = true;
            this.dgtIndicator.Width = 10;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.FormatProvider = new CultureInfo("pt-PT");
            this.dgtData.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgtData.HeaderText = "Data";
            this.dgtData.Name = "dgtData";
            this.dgtData.ReadOnly = true;
            this.dgtData.Width = 65;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.FormatProvider = new CultureInfo("pt-PT");
            this.dgtProcesso.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgtProcesso.HeaderText = "Processo";
            this.dgtProcesso.Name = "dgtProcesso";
            this.dgtProcesso.ReadOnly = true;
            this.dgtProcesso.Width = 70;
            this.dgtNome.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dgtNome.HeaderText = "Nome aluno e informação";
            this.dgtNome.Name = "dgtNome";
            this.dgtNome.ReadOnly = true;
            this.dgtCheck.HeaderText = " ";
            this.dgtCheck.Name = "dgtCheck";
            this.dgtCheck.Width = 30;
            this.dataGridViewTextBoxColumn1.HeaderText = " ";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Width = 18;
            // 
            // dgtDelete
            // 
            this.dgtDelete.HeaderText = " ";
            this.dgtDelete.Name = "dgtDelete";
            this.dgtDelete.Width = 25;
            // 
            // ctrlEnviar
            // 
            this.Controls.Add(DG);
            this.Controls.Add(panel1);
            this.Size = new Size(898, 475);
            this.Text = "ctrlEnviar";
            this.panel1.ResumeLayout(false);
            (DG as System.ComponentModel.ISupportInitialize).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private Panel panel1;
        private DataGridView DG;
        private DataGridViewTextBoxColumn dgtData;
        private DataGridViewTextBoxColumn dgtProcesso;
        private DataGridViewTextBoxColumn dgtNome;
        private DataGridViewCheckBoxColumn dgtCheck;
        private Button btEnviar;
        private Button btAdd;
        /// <summary>
        /// Last grid column; PreencheGrelha supplies only six values, so it receives none.
        /// </summary>
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dgtIndicator;
        private CheckBox ckbDetalhe;
        private Label label1;
        private DateTimePicker dtpInicio;
        private DateTimePicker dtpFim;
        private DataGridViewImageColumn dgtDelete;
    }
}
