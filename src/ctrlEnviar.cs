/*
 * Lists student transfer records in a grid and lets staff add, resend and delete them. Populate
 * loads the full list from Service into lEntries, and PreencheGrelha rebuilds the grid from that
 * list each time the date range or the detail checkbox changes. Each row keeps its SendedStudent
 * in Tag, which the send and delete handlers read back. Rows count as successful only when Error
 * is empty and CodEscola is set; only the other rows can be ticked for resending or deleted.
 */
using MilaLia.Core.Extensions;

namespace StudentSender
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Drawing;
  using System.Linq;
  using System.ComponentModel;
  using Gizmox.WebGUI.Forms;
  using MilaLia.Core.Web;
  using EnsinoBasico;
  using GalmelioAlunos.EmbeddedResources;
  using GalmelioDal.IdentOrmModel;
  using GalmelioDal;
  using StudentSender.DTO;
  using System.Globalization;
  using Gizmox.WebGUI.Common;

  public class ctrlEnviar : UserControlBase
  {
    /// <summary>
    /// Full list from Service, filtered again on every redraw; null until Populate or a handler
    /// fills it.
    /// </summary>
    List<SendedStudent> lEntries;
    private IContainer components;
    private Panel panel1;
    private DataGridView DG;
    private DataGridViewTextBoxColumn dgtData;
    private DataGridViewTextBoxColumn dgtProcesso;
    private DataGridViewTextBoxColumn dgtNome;
    private DataGridViewCheckBoxColumn dgtCheck;
    private Button btEnviar;
    private Button btAdd;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    private DataGridViewTextBoxColumn dgtIndicator;
    private CheckBox ckbDetalhe;
    private Gizmox.WebGUI.Forms.Label label1;
    private DateTimePicker dtpInicio;
    private DateTimePicker dtpFim;
    private DataGridViewImageColumn dgtDelete;

    public ctrlEnviar()
    {
      this.InitializeComponent();
      // Default range covers the school year, 1 September of AnoLectivo to 31 August of the next
      // year. If these assignments raise ValueChanged, the handlers return early because lEntries
      // is still null.
      this.dtpInicio.Value = new DateTime(SessionHelper.GetFromSession().AnoLectivo.Inteiro, 9, 1);
      this.dtpFim.Value = new DateTime(SessionHelper.GetFromSession().AnoLectivo.Inteiro + 1, 8, 31);
    }

    public void Populate()
    {
      this.lEntries = Service.GetSendedStudents();
      PreencheGrelha();
    }

    void PreencheGrelha()
    {
      this.DG.Rows.Clear();
      int i;
      // Entries without CreatedOn are never shown, whatever the range.
      var entries = this.lEntries.FindAll(x => x.CreatedOn.HasValue && x.CreatedOn.Value.IsBetween(dtpInicio.Value, dtpFim.Value));

      // Entries with an Error come first, each group ordered by DataTransferencia. An entry with
      // no Error but an empty CodEscola falls in the second group yet is still drawn as failed.
      var lOrd = entries.FindAll(x => !string.IsNullOrEmpty(x.Error)).OrderBy(x => x.DataTransferencia).ToList();
      lOrd.AddRange(entries.FindAll(x => string.IsNullOrEmpty(x.Error)).OrderBy(x => x.DataTransferencia).ToList());

      this.DG.RowsDefaultCellStyle.WrapMode = DataGridViewTriState.True;

      foreach (SendedStudent entry in lOrd)
      {
        var isOk = string.IsNullOrEmpty(entry.Error) && !string.IsNullOrEmpty(entry.CodEscola);
        var lInfo = new List<string>();
        lInfo.Add(entry.Nome);
        if (ckbDetalhe.Checked)
        {
          lInfo.Add("");
          lInfo.Add("Data da transferência: " + entry.DataTransferencia.To_ddmmyyyyhhmmss());
          lInfo.Add("Enviado para: " + entry.CodEscola + " - " + entry.Escola);
          lInfo.Add("Incluiu habilitações: " + (string.IsNullOrEmpty(entry.Habilitacoes) ? "Não" : "Sim"));
          lInfo.Add("Incluiu percurso: " + (string.IsNullOrEmpty(entry.Percurso) ? "Não" : "Sim"));
          lInfo.Add("Registo criado a: " + entry.CreatedOn.To_ddmmyyyyhhmmss(""));
        }

        // The icon goes into the dgtDelete column and appears only on failed rows, the same rows
        // DG_CellClick allows to be deleted.
        Gizmox.WebGUI.Common.Resources.AssemblyResourceHandle icon = MyResources.GetIcon(MyResourcesIcons.Warning);
        if (isOk)
        {
          icon = null;
        }

        // Values follow column order: indicator, date, process, text, check and icon; the last
        // column gets no value. The check starts false so the cast in btEnviar_Click never meets
        // null.
        i = this.DG.Rows.Add("", entry.DataTransferencia.To_ddmmyyyyhhmmss(), entry.Processo, string.Join(Environment.NewLine, lInfo), false, icon);
        this.DG.Rows[i].Tag = entry;
        // Successful rows are read-only, so only failed rows can be ticked for resending.
        this.DG.Rows[i].Cells[dgtCheck.Index].ReadOnly = isOk;
        if (isOk)
        {
          this.DG.Rows[i].Cells[this.dgtIndicator.Index].Style.BackColor = Color.Green;
          this.DG.Rows[i].Cells[this.dgtIndicator.Index].Style.SelectionBackColor = Color.Green;
        }
        else
        {
          this.DG.Rows[i].Cells[this.dgtIndicator.Index].Style.BackColor = Color.DarkRed;
          this.DG.Rows[i].Cells[this.dgtIndicator.Index].Style.SelectionBackColor = Color.DarkRed;
          this.DG.Rows[i].Cells[dgtCheck.Index].ToolTipText = entry.Error;
        }
        this.DG.AutoResizeRow(i);
      }
    }

    private void btAdd_Click(object sender, EventArgs e)
    {
      // The web dialog returns at once; JTransferir disposes itself when it ends.
      JTransferir f = new JTransferir(RecebeAlunos);
      f.ShowDialog();
    }

    /// <summary>
    /// New entries from the dialog are appended to the in-memory list without reloading from
    /// Service.
    /// </summary>
    void RecebeAlunos(List<PickedStudent> alunos)
    {
      this.lEntries.AddRange(Service.SendStudents(alunos));
      PreencheGrelha();
    }

    private void btEnviar_Click(object sender, System.EventArgs e)
    {
      var lSend = new List<SendedStudent>();
      foreach (DataGridViewRow row in DG.Rows)
      {
        // A ticked row is skipped when its Error is empty, such as a failed row with only an empty
        // CodEscola.
        if ((bool)row.Cells[dgtCheck.Index].Value)
        {
          var entry = row.Tag as SendedStudent;
          if (!string.IsNullOrEmpty(entry.Error))
          {
            lSend.Add(entry);
          }
        }
      }

      if (lSend.Any())
      {
        Service.SendStudents(lSend);
        // After a resend the whole list is fetched again, so fixed entries come back with their
        // new state.
        this.lEntries = Service.GetSendedStudents();
        PreencheGrelha();
      }
    }

    private void ckbDetalhe_CheckedChanged(object sender, System.EventArgs e)
    {
      if (this.lEntries == null) return;
      PreencheGrelha();
    }

    private void dtpInicio_ValueChanged(object sender, System.EventArgs e)
    {
      if (this.lEntries == null) return;
      PreencheGrelha();
    }

    private void dtpFim_ValueChanged(object sender, System.EventArgs e)
    {
      if (this.lEntries == null) return;
      PreencheGrelha();
    }

    private void DG_CellClick(object sender, Gizmox.WebGUI.Forms.DataGridViewCellEventArgs e)
    {
      if (e.RowIndex < 0) return;
      if (e.ColumnIndex == dgtDelete.Index)
      {
        var entry = this.DG.Rows[e.RowIndex].Tag as SendedStudent;
        // Same success test as in PreencheGrelha; clicking the delete cell of a successful row
        // does nothing.
        if (!(string.IsNullOrEmpty(entry.Error) && !string.IsNullOrEmpty(entry.CodEscola)))
        {
            MyMsg.YN("Vai remover a transferência selecionada, a situação da matrícula do aluno não será revertida caso esta tenha sido alterada." + Environment.NewLine + "Confirma?", DeleteCurrent);
        }
      }
    }

    private void DeleteCurrent()
    {
      // Reads the row through CurrentRow, so it depends on the clicked row still being current
      // when the confirmation calls back.
      var entry = this.DG.CurrentRow.Tag as SendedStudent;
      if (entry == null) return;
      Service.DeleteTransfer(entry, SessionHelper.GetFromSession().User.Username);
      // The entry is also removed from lEntries so a later redraw does not bring it back.
      if (this.lEntries != null) this.lEntries.Remove(entry);
      this.DG.Rows.Remove(this.DG.CurrentRow);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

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
      var dataGridViewCellStyle7 = new DataGridViewCellStyle();
      this.panel1 = new Gizmox.WebGUI.Forms.Panel();
      this.label1 = new Gizmox.WebGUI.Forms.Label();
      this.dtpInicio = new Gizmox.WebGUI.Forms.DateTimePicker();
      this.dtpFim = new Gizmox.WebGUI.Forms.DateTimePicker();
      this.ckbDetalhe = new Gizmox.WebGUI.Forms.CheckBox();
      this.btEnviar = new Gizmox.WebGUI.Forms.Button();
      this.btAdd = new Gizmox.WebGUI.Forms.Button();
      this.DG = new Gizmox.WebGUI.Forms.DataGridView();
      this.dgtIndicator = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
      this.dgtData = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
      this.dgtProcesso = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
      this.dgtNome = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
      this.dgtCheck = new Gizmox.WebGUI.Forms.DataGridViewCheckBoxColumn();
      this.dgtDelete = new Gizmox.WebGUI.Forms.DataGridViewImageColumn();
      this.dataGridViewTextBoxColumn1 = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
      this.panel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.DG)).BeginInit();
      this.SuspendLayout();
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.label1);
      this.panel1.Controls.Add(this.dtpInicio);
      this.panel1.Controls.Add(this.dtpFim);
      this.panel1.Controls.Add(this.ckbDetalhe);
      this.panel1.Controls.Add(this.btEnviar);
      this.panel1.Controls.Add(this.btAdd);
      this.panel1.Dock = Gizmox.WebGUI.Forms.DockStyle.Top;
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(898, 34);
      this.panel1.TabIndex = 0;
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(216, 5);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(21, 24);
      this.label1.TabIndex = 4;
      this.label1.Text = "a";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // dtpInicio
      // 
      this.dtpInicio.CustomFormat = "";
      this.dtpInicio.Format = Gizmox.WebGUI.Forms.DateTimePickerFormat.Short;
      this.dtpInicio.Location = new System.Drawing.Point(121, 6);
      this.dtpInicio.Name = "dtpInicio";
      this.dtpInicio.Size = new System.Drawing.Size(95, 21);
      this.dtpInicio.TabIndex = 3;
      this.dtpInicio.ValueChanged += new System.EventHandler(this.dtpInicio_ValueChanged);
      // 
      // dtpFim
      // 
      this.dtpFim.CustomFormat = "";
      this.dtpFim.Format = Gizmox.WebGUI.Forms.DateTimePickerFormat.Short;
      this.dtpFim.Location = new System.Drawing.Point(237, 6);
      this.dtpFim.Name = "dtpFim";
      this.dtpFim.Size = new System.Drawing.Size(95, 21);
      this.dtpFim.TabIndex = 3;
      this.dtpFim.ValueChanged += new System.EventHandler(this.dtpFim_ValueChanged);
      // 
      // ckbDetalhe
      // 
      this.ckbDetalhe.BorderColor = new Gizmox.WebGUI.Forms.BorderColor(System.Drawing.Color.Black);
      this.ckbDetalhe.BorderStyle = Gizmox.WebGUI.Forms.BorderStyle.Solid;
      this.ckbDetalhe.BorderWidth = new Gizmox.WebGUI.Forms.BorderWidth(0, 0, 1, 0);
      this.ckbDetalhe.CustomTemplate = "TemporarioCheckBox";
      this.ckbDetalhe.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.ckbDetalhe.Location = new System.Drawing.Point(5, 5);
      this.ckbDetalhe.Name = "ckbDetalhe";
      this.ckbDetalhe.Size = new System.Drawing.Size(109, 24);
      this.ckbDetalhe.TabIndex = 2;
      this.ckbDetalhe.Text = "Vista detalhada";
      this.ckbDetalhe.CheckedChanged += new System.EventHandler(this.ckbDetalhe_CheckedChanged);
      // 
      // btEnviar
      // 
      this.btEnviar.Anchor = ((Gizmox.WebGUI.Forms.AnchorStyles)((Gizmox.WebGUI.Forms.AnchorStyles.Top | Gizmox.WebGUI.Forms.AnchorStyles.Right)));
      this.btEnviar.BackColor = System.Drawing.Color.White;
      this.btEnviar.CustomStyle = "F";
      this.btEnviar.CustomTemplate = "BtSoTexto";
      this.btEnviar.FlatStyle = Gizmox.WebGUI.Forms.FlatStyle.Flat;
      this.btEnviar.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btEnviar.Location = new System.Drawing.Point(798, 5);
      this.btEnviar.Name = "btEnviar";
      this.btEnviar.Size = new System.Drawing.Size(100, 23);
      this.btEnviar.TabIndex = 1;
      this.btEnviar.Text = "Enviar";
      this.btEnviar.Click += new System.EventHandler(this.btEnviar_Click);
      //
      // btAdd
      // 
      this.btAdd.Anchor = ((Gizmox.WebGUI.Forms.AnchorStyles)((Gizmox.WebGUI.Forms.AnchorStyles.Top | Gizmox.WebGUI.Forms.AnchorStyles.Right)));
      this.btAdd.BackColor = System.Drawing.Color.White;
      this.btAdd.CustomStyle = "F";
      this.btAdd.CustomTemplate = "BtSoTexto";
      this.btAdd.FlatStyle = Gizmox.WebGUI.Forms.FlatStyle.Flat;
      this.btAdd.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btAdd.Location = new System.Drawing.Point(692, 5);
      this.btAdd.Name = "btAdd";
      this.btAdd.Size = new System.Drawing.Size(100, 23);
      this.btAdd.TabIndex = 1;
      this.btAdd.Text = "Adicionar";
      this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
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
            this.dgtDelete,
            this.dataGridViewTextBoxColumn1});
      this.DG.CustomTemplate = "TemporarioNovoStyle";
      this.DG.Dock = Gizmox.WebGUI.Forms.DockStyle.Fill;
      this.DG.Location = new System.Drawing.Point(0, 34);
      this.DG.Name = "DG";
      this.DG.RowHeadersVisible = false;
      this.DG.RowTemplate.DefaultCellStyle.FormatProvider = new System.Globalization.CultureInfo("pt-PT");
      this.DG.SelectionMode = Gizmox.WebGUI.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.DG.Size = new System.Drawing.Size(898, 441);
      this.DG.TabIndex = 0;
      this.DG.CellClick += new Gizmox.WebGUI.Forms.DataGridViewCellEventHandler(this.DG_CellClick);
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
      dataGridViewCellStyle2.Alignment = Gizmox.WebGUI.Forms.DataGridViewContentAlignment.MiddleCenter;
      dataGridViewCellStyle2.FormatProvider = new System.Globalization.CultureInfo("pt-PT");
      this.dgtData.DefaultCellStyle = dataGridViewCellStyle2;
      this.dgtData.HeaderText = "Data";
      this.dgtData.Name = "dgtData";
      this.dgtData.ReadOnly = true;
      this.dgtData.Width = 65;
      // 
      // dgtProcesso
      // 
      dataGridViewCellStyle3.Alignment = Gizmox.WebGUI.Forms.DataGridViewContentAlignment.MiddleCenter;
      dataGridViewCellStyle3.FormatProvider = new System.Globalization.CultureInfo("pt-PT");
      this.dgtProcesso.DefaultCellStyle = dataGridViewCellStyle3;
      this.dgtProcesso.HeaderText = "Processo";
      this.dgtProcesso.Name = "dgtProcesso";
      this.dgtProcesso.ReadOnly = true;
      this.dgtProcesso.Width = 70;
      // 
      // dgtNome
      // 
      this.dgtNome.AutoSizeMode = Gizmox.WebGUI.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.dgtNome.DefaultCellStyle = dataGridViewCellStyle4;
      this.dgtNome.HeaderText = "Nome aluno e informação";
      this.dgtNome.Name = "dgtNome";
      this.dgtNome.ReadOnly = true;
      // 
      // dgtCheck
      // 
      dataGridViewCellStyle5.Alignment = Gizmox.WebGUI.Forms.DataGridViewContentAlignment.MiddleCenter;
      dataGridViewCellStyle5.NullValue = false;
      this.dgtCheck.DefaultCellStyle = dataGridViewCellStyle5;
      this.dgtCheck.HeaderText = " ";
      this.dgtCheck.Name = "dgtCheck";
      this.dgtCheck.Width = 30;
      // 
      // dgtDelete
      // 
      dataGridViewCellStyle6.Alignment = Gizmox.WebGUI.Forms.DataGridViewContentAlignment.MiddleCenter;
      dataGridViewCellStyle6.NullValue = null;
      this.dgtDelete.DefaultCellStyle = dataGridViewCellStyle6;
      this.dgtDelete.HeaderText = " ";
      this.dgtDelete.Name = "dgtDelete";
      this.dgtDelete.Width = 25;
      // 
      // dataGridViewTextBoxColumn1
      // 
      this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle7;
      this.dataGridViewTextBoxColumn1.HeaderText = " ";
      this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
      this.dataGridViewTextBoxColumn1.Width = 18;
      // 
      // ctrlEnviar
      // 
      this.Controls.Add(this.DG);
      this.Controls.Add(this.panel1);
      this.Size = new System.Drawing.Size(898, 475);
      this.Text = "ctrlEnviar";
      this.panel1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.DG)).EndInit();
      this.ResumeLayout(false);

    }
  }
}
