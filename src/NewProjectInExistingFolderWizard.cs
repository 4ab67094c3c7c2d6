/*
 * A two-page wizard form that collects an existing folder and which of its immediate subfolders to
 * leave out of a project. Page one takes a typed or browsed path and reports an error unless the
 * folder exists. Entering page two lists that folder's direct subfolders, all checked. Finish
 * records the unchecked names, which the caller reads through Path and IgnorePaths after the
 * dialog closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.IO;
using Crownwood.Magic.Forms;
using Crownwood.Magic.Controls;

namespace Lorronex.Vs.Php.Wizards
{
	public class NewProjectInExistingFolderWizard : WizardDialog
	{
		/// <summary>
		/// Names of subfolders left unchecked at Finish; emptied each time the filter page is
		/// entered, so moving back and forward does not pile up entries.
		/// </summary>
		private System.Collections.Specialized.StringCollection ignoreDirs;
		public NewProjectInExistingFolderWizard()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ignoreDirs = new StringCollection();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NewProjectInExistingFolderWizard));
			this.locationPage = new Crownwood.Magic.Controls.WizardPage();
			this.filterPage = new Crownwood.Magic.Controls.WizardPage();
			this.label2 = new System.Windows.Forms.Label();
			this.browse = new System.Windows.Forms.Button();
			this.projectLocation = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.directoryView = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.locationPage.SuspendLayout();
			this.filterPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// wizardControl
			// 
			this.wizardControl.Name = "wizardControl";
			this.wizardControl.Picture = ((System.Drawing.Image)(resources.GetObject("wizardControl.Picture")));
			this.wizardControl.SelectedIndex = 0;
			this.wizardControl.Size = new System.Drawing.Size(488, 334);
			this.wizardControl.Title = "Create a new project wizard";
			this.wizardControl.WizardPages.AddRange(new Crownwood.Magic.Controls.WizardPage[] {
			this.locationPage,
			this.filterPage});
			this.wizardControl.Load += new System.EventHandler(this.wizardControl_Load);
			this.wizardControl.FinishClick += new System.EventHandler(this.wizardControl_FinishClick);
			this.wizardControl.SelectionChanged += new System.EventHandler(this.wizardControl_SelectionChanged);
			// 
			// locationPage
			// 
			this.locationPage.CaptionTitle = "Step 1 of 2";
			this.locationPage.Controls.Add(this.label2);
			this.locationPage.Controls.Add(this.browse);
			this.locationPage.Controls.Add(this.projectLocation);
			this.locationPage.Controls.Add(this.label1);
			this.locationPage.FullPage = false;
			this.locationPage.Location = new System.Drawing.Point(0, 0);
			this.locationPage.Name = "locationPage";
			this.locationPage.Size = new System.Drawing.Size(488, 205);
			this.locationPage.SubTitle = "Select the folder where the project will be created";
			this.locationPage.TabIndex = 3;
			this.locationPage.Title = "Step 1 of 2";
			this.locationPage.Validating += new System.ComponentModel.CancelEventHandler(this.locationPage_Validating);
			// 
			// filterPage
			// 
			this.filterPage.CaptionTitle = "Page 2 or 2";
			this.filterPage.Controls.Add(this.directoryView);
			this.filterPage.FullPage = false;
			this.filterPage.Location = new System.Drawing.Point(0, 0);
			this.filterPage.Name = "filterPage";
			this.filterPage.Selected = false;
			this.filterPage.Size = new System.Drawing.Size(488, 205);
			this.filterPage.SubTitle = "Select the folders you want to include in your project";
			this.filterPage.TabIndex = 4;
			this.filterPage.Title = "Page 2 of 2";
			this.filterPage.Enter += new System.EventHandler(this.filterPage_Enter);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 64);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(368, 24);
			this.label2.TabIndex = 8;
			this.label2.Text = "Example: c:\\myapp";
			// 
			// browse
			// 
			this.browse.Location = new System.Drawing.Point(408, 32);
			this.browse.Name = "browse";
			this.browse.Size = new System.Drawing.Size(72, 23);
			this.browse.TabIndex = 7;
			this.browse.Text = "Browse";
			this.browse.Click += new System.EventHandler(this.browse_Click);
			// 
			// projectLocation
			// 
			this.projectLocation.Location = new System.Drawing.Point(8, 32);
			this.projectLocation.Name = "projectLocation";
			this.projectLocation.Size = new System.Drawing.Size(392, 21);
			this.projectLocation.TabIndex = 6;
			this.projectLocation.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.TabIndex = 5;
			this.label1.Text = "Folder:";
			// 
			// directoryView
			// 
			this.directoryView.CheckBoxes = true;
			this.directoryView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader1});
			this.directoryView.Location = new System.Drawing.Point(8, 8);
			this.directoryView.Name = "directoryView";
			this.directoryView.Size = new System.Drawing.Size(472, 192);
			this.directoryView.TabIndex = 0;
			this.directoryView.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Folder";
			this.columnHeader1.Width = 450;
			// 
			// NewProjectInExistingFolderWizard
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(488, 334);
			this.Name = "NewProjectInExistingFolderWizard";
			this.Text = "New project in existing folder";
			this.TitleMode = Crownwood.Magic.Forms.WizardDialog.TitleModes.WizardPageTitle;
			this.locationPage.ResumeLayout(false);
			this.filterPage.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void wizardControl_FinishClick(object sender, System.EventArgs e)
		{
			foreach ( ListViewItem item in directoryView.Items)
			{
				// Only the bare folder name is stored, so each entry is relative to the chosen
				// folder.
				if (item.Checked == false) ignoreDirs.Add(item.Text);
			}
		}

		private void wizardControl_SelectionChanged(object sender, System.EventArgs e)
		{
			// Index 0 is the location page and 1 the filter page; Finish is enabled only on the
			// filter page.
			switch (wizardControl.SelectedIndex)
			{
				case 0:
					// First page
					wizardControl.BackButton.Enabled = false;
					wizardControl.NextButton.Enabled = true;
					wizardControl.FinishButton.Enabled = false;
					break;
				case 1:
					// Filter page
					wizardControl.BackButton.Enabled = true;
					wizardControl.NextButton.Enabled = false;
					wizardControl.FinishButton.Enabled = true;
					break;
			}
		}

		private void wizardControl_Load(object sender, System.EventArgs e)
		{
			// Sets the button states for the initially selected page, using the same rules as a
			// page change.
			wizardControl_SelectionChanged(sender, e);
		}

		private void filterPage_Enter(object sender, System.EventArgs e)
		{
			DirectoryInfo di = new DirectoryInfo(projectLocation.Text);
			// GetDirectories returns immediate subfolders only, so deeper folders cannot be
			// excluded separately here.
			DirectoryInfo[] dirs = di.GetDirectories();
			
			ignoreDirs.Clear();
			directoryView.Items.Clear();
			
			foreach ( DirectoryInfo dir in dirs)
			{
				ListViewItem newItem = new ListViewItem(dir.Name);
				newItem.Checked = true;
				
				directoryView.Items.Add(newItem);
			}
		}

		private void locationPage_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// An empty or malformed path makes the DirectoryInfo constructor throw, which
				// takes the same message-and-cancel path as a missing folder.
				DirectoryInfo di = new DirectoryInfo(projectLocation.Text);
				
				if (di.Exists == false)
				{
					throw new Exception("Folder does not exist. Please select a valid folder");
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "VS.Php", MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
			}
		}

		private void browse_Click(object sender, System.EventArgs e)
		{
			try
			{
				// A failure setting the start path is only reported; the browser still opens.
				folderBrowserDialog1.SelectedPath = projectLocation.Text;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "VS.Php", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			
			if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
			{
				projectLocation.Text = folderBrowserDialog1.SelectedPath;
			}
		}
		
		public string Path
		{
			get { return projectLocation.Text; }
		}
		
		public string IgnorePaths
		{
			get 
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				
				foreach (string ignoreDir in ignoreDirs)
				{
					// Every name ends with CRLF, so "cache" and "logs" give "cache\r\nlogs\r\n";
					// no unchecked folders gives an empty string.
					sb.Append(ignoreDir + "\r\n");
				}
				
				return sb.ToString();
			}
		}

		private System.ComponentModel.Container components = null;
		private Crownwood.Magic.Controls.WizardPage locationPage;
		private Crownwood.Magic.Controls.WizardPage filterPage;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button browse;
		private System.Windows.Forms.TextBox projectLocation;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListView directoryView;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
	}
}
