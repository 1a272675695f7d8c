/*
 * Switches a panel between two child views: students sent or waiting to be sent, and students
 * received. Each view is created on its first click, added to pnlControl and then kept, so
 * switching only toggles Visible. Every switch calls the view's Populate so its data is reloaded.
 * Calling Populate from outside opens the sent view first.
 */
#pragma warning disable 1591

namespace StudentSender
{
    public class Menu : MilaLia.Core.Web.UserControlBase
    {
		/// <summary>
		/// Null until the sent tab is first chosen, then reused; the other view field follows the
		/// same rule.
		/// </summary>
		private ctrlEnviar myCtrlEnviar;
		private ctrlRecebidos myCtrlRecebidos;
		private System.ComponentModel.IContainer components = null;

		public Menu()
		{
			InitializeComponent();
		}

		public void Populate()
		{
			// Reuses the click handler so the first load also sets the tab colours and creates the
			// sent view.
			lblAlunosEnviados_Click(lblAlunosEnviados, new System.EventArgs());
		}

		private void lblAlunosEnviados_Click(object sender, System.EventArgs e)
		{
			// The chosen tab takes the same teal as the panel border, and the other tab turns
			// gray.
			lblAlunosEnviados.BackColor = System.Drawing.Color.FromArgb(4, 119, 146);
			lblAlunosRecebidos.BackColor = System.Drawing.Color.Gray;

			if (myCtrlEnviar == null)
			{
				myCtrlEnviar = new ctrlEnviar();
				myCtrlEnviar.Dock = Gizmox.WebGUI.Forms.DockStyle.Fill;
				pnlControl.Controls.Add(myCtrlEnviar);
			}
			// The other view may not exist yet, so it is hidden only when it has been created.
			if (myCtrlRecebidos != null)
			{
				myCtrlRecebidos.Visible = false;
			}
			myCtrlEnviar.Visible = true;
			// Populate runs on every switch, not only on creation, so returning to a tab refreshes
			// its list.
			myCtrlEnviar.Populate();
		}

		private void lblAlunosRecebidos_Click(object sender, System.EventArgs e)
		{
			lblAlunosEnviados.BackColor = System.Drawing.Color.Gray;
			lblAlunosRecebidos.BackColor = System.Drawing.Color.FromArgb(4, 119, 146);
			if (myCtrlRecebidos == null)
			{
				myCtrlRecebidos = new ctrlRecebidos();
				myCtrlRecebidos.Dock = Gizmox.WebGUI.Forms.DockStyle.Fill;
				pnlControl.Controls.Add(myCtrlRecebidos);
			}
			if (myCtrlEnviar != null)
			{
				myCtrlEnviar.Visible = false;
			}
			myCtrlRecebidos.Visible = true;
			myCtrlRecebidos.Populate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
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
			this.pnlControl.BorderColor = new Gizmox.WebGUI.Forms.BorderColor(System.Drawing.Color.FromArgb(((int)(((byte)(4)))), ((int)(((byte)(119)))), ((int)(((byte)(146))))));
			this.pnlControl.BorderStyle = Gizmox.WebGUI.Forms.BorderStyle.Solid;
			this.pnlControl.BorderWidth = new Gizmox.WebGUI.Forms.BorderWidth(0, 1, 0, 0);
			this.pnlControl.Location = new System.Drawing.Point(10, 31);
			this.pnlControl.Name = "pnlControl";
			this.pnlControl.Size = new System.Drawing.Size(980, 459);
			this.pnlControl.TabIndex = 0;
			// 
			// lblAlunosEnviados
			// 
			this.lblAlunosEnviados.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(4)))), ((int)(((byte)(119)))), ((int)(((byte)(146)))));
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

        #endregion
		private Gizmox.WebGUI.Forms.Panel pnlControl;
		private Gizmox.WebGUI.Forms.Label lblAlunosEnviados;
		private Gizmox.WebGUI.Forms.Label lblAlunosRecebidos;
    }
}
#pragma warning restore 1591
