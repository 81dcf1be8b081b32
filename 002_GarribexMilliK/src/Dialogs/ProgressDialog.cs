/*
 * Wraps a borderless white form holding a title label, a progress bar and an information label,
 * and exposes the labels' text and the bar's value and range as properties. The constructor blanks
 * both labels after the designer fills them with placeholder text.
 */
using System.Windows.Forms;

namespace Garribex.MilliK.Dialogs
{
	public partial class ProgressDialog : System.Windows.Forms.Form
	{
		public ProgressDialog()
		{
			InitializeComponent();

			this.Title = "";
			this.Information = "";
		}

		public string Title
		{
			get { return this.titleBox.Text; }
			set { this.titleBox.Text = value; }
		}

		public string Information
		{
			get { return this.informationBox.Text; }
			set { this.informationBox.Text = value; }
		}

		public int Value
		{
			get { return this.progressBar.Value; }
			set { this.progressBar.Value = value; }
		}

		public void SetRange(int minimum, int maximum)
		{
			this.progressBar.Minimum = minimum;
			this.progressBar.Maximum = maximum;
		}
		private string tr(string key)
		{
			return Localisation.Instance[key];
		}
	}
}
