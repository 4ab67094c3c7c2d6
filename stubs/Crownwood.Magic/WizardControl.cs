// Stand-in for Crownwood's Magic UI library, which no registry serves: a wizard in plain Windows
// Forms with a header, the selected page, and Back, Next, Finish and Cancel buttons. The caller
// sets the buttons' Enabled state; Finish closes the form with OK and Cancel with Cancel.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.Magic.Controls
{
	public class WizardControl : UserControl
	{
		private int selectedIndex;
		private Panel header = new Panel();
		private PictureBox picture = new PictureBox();
		private Label titleLabel = new Label();
		private Label pageTitleLabel = new Label();
		private Label subTitleLabel = new Label();
		private Panel pageArea = new Panel();
		private Panel buttons = new Panel();

		public event EventHandler SelectionChanged;
		public event EventHandler FinishClick;

		public WizardControl()
		{
			header.Dock = DockStyle.Top;
			header.Height = 64;
			header.BackColor = SystemColors.Window;
			picture.Dock = DockStyle.Right;
			picture.Width = 64;
			titleLabel.Font = new Font(Font, FontStyle.Bold);
			titleLabel.SetBounds(8, 4, 400, 18);
			pageTitleLabel.SetBounds(8, 24, 400, 18);
			subTitleLabel.SetBounds(24, 42, 400, 18);
			header.Controls.AddRange(new Control[] { picture, titleLabel, pageTitleLabel, subTitleLabel });
			pageArea.Dock = DockStyle.Fill;
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 40;
			BackButton = AddButton("< Back", 168, DialogResult.None);
			NextButton = AddButton("Next >", 248, DialogResult.None);
			FinishButton = AddButton("Finish", 328, DialogResult.OK);
			AddButton("Cancel", 408, DialogResult.Cancel);
			BackButton.Click += delegate { SelectedIndex = selectedIndex - 1; };
			NextButton.Click += delegate
			{
				if (WizardPages[selectedIndex].ValidatePage()) SelectedIndex = selectedIndex + 1;
			};
			FinishButton.Click += delegate { if (FinishClick != null) FinishClick(this, EventArgs.Empty); };
			Controls.AddRange(new Control[] { pageArea, header, buttons });
		}

		public Button BackButton { get; private set; }
		public Button NextButton { get; private set; }
		public Button FinishButton { get; private set; }
		public List<WizardPage> WizardPages { get; } = new List<WizardPage>();

		public string Title
		{
			get { return titleLabel.Text; }
			set { titleLabel.Text = value; }
		}

		public Image Picture
		{
			get { return picture.Image; }
			set { picture.Image = value; }
		}

		// Before the control loads, the index is only kept: OnLoad shows that page.
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				selectedIndex = value;
				if (Created) ShowPage();
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			ShowPage();
			base.OnLoad(e);
		}

		private Button AddButton(string text, int x, DialogResult result)
		{
			Button button = new Button();
			button.Text = text;
			button.DialogResult = result;
			button.SetBounds(x, 8, 72, 23);
			buttons.Controls.Add(button);
			return button;
		}

		// Shows the selected page, raises SelectionChanged and moves the focus into the page, so
		// that its Enter event fires.
		private void ShowPage()
		{
			WizardPage page = WizardPages[selectedIndex];
			pageArea.Controls.Clear();
			page.Dock = DockStyle.Fill;
			pageArea.Controls.Add(page);
			pageTitleLabel.Text = page.Title;
			subTitleLabel.Text = page.SubTitle;
			if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
			page.SelectNextControl(null, true, true, true, false);
		}
	}
}
