/*
 * Shows two tabs, sent and received students, as clickable labels above a panel, and keeps at most
 * one control per tab in that panel. A label click colours that label active and the other gray,
 * creates its control on first use, hides the other control and calls Populate on the shown one.
 * Populate opens the sent tab.
 */
using System;
using InovarMais.Core.Web;

namespace StudentSender
{
	public class Menu : UserControlBase
	{
		public Menu()
		{
			InitializeComponent();
		}

		private ctrlEnviar myCtrlEnviar;
		private ctrlRecebidos myCtrlRecebidos;

		public void Populate()
		{
			lblAlunosEnviados_Click(lblAlunosEnviados, new EventArgs());
		}

		private void lblAlunosEnviados_Click(object sender, EventArgs e)
		{
			lblAlunosEnviados.BackColor = System.Drawing.Color.FromArgb(4, 119, 146);
			lblAlunosRecebidos.BackColor = System.Drawing.Color.Gray;
			// Created once and kept, so switching tabs reuses the control instead of adding
			// another to pnlControl.
			if (myCtrlEnviar == null)
			{
				myCtrlEnviar = new ctrlEnviar();
				myCtrlEnviar.Dock = Gizmox.WebGUI.Forms.DockStyle.Fill;
				pnlControl.Controls.Add(myCtrlEnviar);
			}
			if (myCtrlRecebidos != null) myCtrlRecebidos.Visible = false;
			myCtrlEnviar.Visible = true;
			// Populate is called on every switch to this tab, not only when the control is
			// created.
			myCtrlEnviar.Populate();
		}

		private void lblAlunosRecebidos_Click(object sender, EventArgs e)
		{
			lblAlunosEnviados.BackColor = System.Drawing.Color.Gray;
			lblAlunosRecebidos.BackColor = System.Drawing.Color.FromArgb(4, 119, 146);
			if (myCtrlRecebidos == null)
			{
				myCtrlRecebidos = new ctrlRecebidos();
				myCtrlRecebidos.Dock = Gizmox.WebGUI.Forms.DockStyle.Fill;
				pnlControl.Controls.Add(myCtrlRecebidos);
			}
			// Hiding rather than removing keeps the other tab's control in the panel for the next
			// switch.
			if (myCtrlEnviar != null) myCtrlEnviar.Visible = false;
			myCtrlRecebidos.Visible = true;
			myCtrlRecebidos.Populate();
		}

		#region Designer

		private Gizmox.WebGUI.Forms.Panel pnlControl;
		private Gizmox.WebGUI.Forms.Label lblAlunosEnviados;
		private Gizmox.WebGUI.Forms.Label lblAlunosRecebidos;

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
			this.pnlControl = new Gizmox.WebGUI.Forms.Panel();
			this.lblAlunosEnviados = new Gizmox.WebGUI.Forms.Label();
			this.lblAlunosRecebidos = new Gizmox.WebGUI.Forms.Label();
			this.SuspendLayout();
			// 
			// pnlControl
			// 
			this.pnlControl.Anchor = ((Gizmox.WebGUI.Forms.AnchorStyles)((((Gizmox.WebGUI.Forms.AnchorStyles.Top | Gizmox.WebGUI.Forms.AnchorStyles.Bottom)
				| Gizmox.WebGUI.Forms.AnchorStyles.Left)
				| Gizmox.WebGUI.Forms.AnchorStyles.Right)));
			this.pnlControl.BorderColor = new Gizmox.WebGUI.Forms.BorderColor(System.Drawing.Color.FromArgb(4, 119, 146));
			this.pnlControl.BorderStyle = Gizmox.WebGUI.Forms.BorderStyle.FixedSingle;
			this.pnlControl.BorderWidth = new Gizmox.WebGUI.Forms.BorderWidth(0, 1, 0, 0);
			this.pnlControl.Location = new System.Drawing.Point(10, 31);
			this.pnlControl.Name = "pnlControl";
			this.pnlControl.Size = new System.Drawing.Size(980, 459);
			this.pnlControl.TabIndex = 0;
			// 
			// lblAlunosEnviados
			// 
			this.lblAlunosEnviados.BackColor = System.Drawing.Color.FromArgb(4, 119, 146);
			this.lblAlunosEnviados.Cursor = Gizmox.WebGUI.Forms.Cursors.Hand;
			this.lblAlunosEnviados.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblAlunosEnviados.ForeColor = System.Drawing.Color.White;
			this.lblAlunosEnviados.Location = new System.Drawing.Point(10, 10);
			this.lblAlunosEnviados.Name = "lblAlunosEnviados";
			this.lblAlunosEnviados.Padding = new Gizmox.WebGUI.Forms.Padding(10, 0, 0, 0);
			this.lblAlunosEnviados.Size = new System.Drawing.Size(178, 21);
			this.lblAlunosEnviados.TabIndex = 1;
			this.lblAlunosEnviados.Text = "Alunos enviados/a enviar";
			this.lblAlunosEnviados.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAlunosEnviados.Click += new System.EventHandler(this.lblAlunosEnviados_Click);
			// 
			// lblAlunosRecebidos
			// 
			this.lblAlunosRecebidos.BackColor = System.Drawing.Color.Gray;
			this.lblAlunosRecebidos.Cursor = Gizmox.WebGUI.Forms.Cursors.Hand;
			this.lblAlunosRecebidos.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblAlunosRecebidos.ForeColor = System.Drawing.Color.White;
			this.lblAlunosRecebidos.Location = new System.Drawing.Point(193, 10);
			this.lblAlunosRecebidos.Name = "lblAlunosRecebidos";
			this.lblAlunosRecebidos.Padding = new Gizmox.WebGUI.Forms.Padding(10, 0, 0, 0);
			this.lblAlunosRecebidos.Size = new System.Drawing.Size(124, 21);
			this.lblAlunosRecebidos.TabIndex = 1;
			this.lblAlunosRecebidos.Text = "Alunos recebidos";
			this.lblAlunosRecebidos.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAlunosRecebidos.Click += new System.EventHandler(this.lblAlunosRecebidos_Click);
			// 
			// Menu
			// 
			this.Controls.Add(this.lblAlunosRecebidos);
			this.Controls.Add(this.lblAlunosEnviados);
			this.Controls.Add(this.pnlControl);
			this.Size = new System.Drawing.Size(1000, 500);
			this.ResumeLayout(false);
		}

		#endregion Designer
	}
}
