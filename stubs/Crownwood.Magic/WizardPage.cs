// Stand-in for Crownwood's Magic UI library, which no registry serves: a page of WizardControl.
using System.ComponentModel;
using System.Windows.Forms;

namespace Crownwood.Magic.Controls
{
	public class WizardPage : Panel
	{
		public string Title { get; set; }
		public string SubTitle { get; set; }
		public string CaptionTitle { get; set; }
		public bool FullPage { get; set; }
		public bool Selected { get; set; }

		// Raises Validating; false when a handler cancels.
		internal bool ValidatePage()
		{
			CancelEventArgs e = new CancelEventArgs();
			OnValidating(e);
			return !e.Cancel;
		}
	}
}
