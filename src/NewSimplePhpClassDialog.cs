/*
 * Asks for a PHP class name in a small modal form and builds the new file's path and text from it.
 * RunWizard stores the project root and blocks in ShowDialog, so FileName and FileContent are read
 * after it returns and use whatever the text box holds then. FileName needs the root that
 * RunWizard stored.
 */
using System;
using System.Windows.Forms;

namespace Lorronex.Vs.Php.Wizards
{
	/// <summary>
	/// The built-in dialog of the new class wizard: it asks for the class name only.
	/// </summary>
	public class NewSimplePhpClassDialog : Form, INewClassWizard
	{
		private string projRoot;
		public NewSimplePhpClassDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.className = new System.Windows.Forms.TextBox();
			this.ok = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(280, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Class name:";
			// 
			// className
			// 
			this.className.Location = new System.Drawing.Point(8, 28);
			this.className.Name = "className";
			this.className.Size = new System.Drawing.Size(280, 21);
			this.className.TabIndex = 1;
			this.className.Text = "";
			// 
			// ok
			// 
			this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ok.Location = new System.Drawing.Point(136, 60);
			this.ok.Name = "ok";
			this.ok.Size = new System.Drawing.Size(72, 23);
			this.ok.TabIndex = 2;
			this.ok.Text = "OK";
			// 
			// cancel
			// 
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(216, 60);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(72, 23);
			this.cancel.TabIndex = 3;
			this.cancel.Text = "Cancel";
			// 
			// NewSimplePhpClassDialog
			// 
			this.AcceptButton = this.ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(296, 92);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.className);
			this.Controls.Add(this.ok);
			this.Controls.Add(this.cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "NewSimplePhpClassDialog";
			this.Text = "New PHP class";
			this.ResumeLayout(false);

		}
		#endregion

		public DialogResult RunWizard(string projRoot)
		{
			this.projRoot = projRoot;
			return ShowDialog();
		}

		public string FileName
		{
			// For example, root C:\site and the name Foo give C:\site\Foo.php.
			get { return projRoot + "\\" + className.Text + ".php"; }
		}

		public string FileContent
		{
			get { return "<?php\r\nclass " + className.Text + "\r\n{\r\n}\r\n?>\r\n"; }
		}

		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox className;
		private System.Windows.Forms.Button ok;
		private System.Windows.Forms.Button cancel;
	}
}
