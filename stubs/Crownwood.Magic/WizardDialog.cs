// Stand-in for Crownwood's Magic UI library, which no registry serves: a form that holds a
// WizardControl and, in WizardPageTitle mode, keeps its caption on the selected page's Title.
using System;
using System.Windows.Forms;
using Crownwood.Magic.Controls;

namespace Crownwood.Magic.Forms
{
	public class WizardDialog : Form
	{
		public enum TitleModes
		{
			None,
			WizardPageTitle
		}

		protected WizardControl wizardControl;

		public WizardDialog()
		{
			wizardControl = new WizardControl();
			wizardControl.Dock = DockStyle.Fill;
			wizardControl.SelectionChanged += new EventHandler(wizardControl_SelectionChanged);
			Controls.Add(wizardControl);
		}

		public TitleModes TitleMode { get; set; }

		private void wizardControl_SelectionChanged(object sender, EventArgs e)
		{
			if (TitleMode == TitleModes.WizardPageTitle)
			{
				Text = wizardControl.WizardPages[wizardControl.SelectedIndex].Title;
			}
		}
	}
}
