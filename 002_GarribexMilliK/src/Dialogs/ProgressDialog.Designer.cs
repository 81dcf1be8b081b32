namespace Garribex.MilliK.Dialogs
{
	partial class ProgressDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.titleBox = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.informationBox = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// titleBox
			// 
			this.titleBox.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.titleBox.Location = new System.Drawing.Point(3, 33);
			this.titleBox.Name = "titleBox";
			this.titleBox.Size = new System.Drawing.Size(315, 20);
			this.titleBox.Text = "Title";
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(4, 97);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(311, 20);
			// 
			// informationBox
			// 
			this.informationBox.Location = new System.Drawing.Point(4, 124);
			this.informationBox.Name = "informationBox";
			this.informationBox.Size = new System.Drawing.Size(311, 20);
			this.informationBox.Text = "Information";
			// 
			// ProgressDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(318, 215);
			this.ControlBox = false;
			this.Controls.Add(this.informationBox);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.titleBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressDialog";
			this.Text = "ProgressDialog";
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label titleBox;
		private System.Windows.Forms.Label informationBox;
		private System.Windows.Forms.ProgressBar progressBar;
	}
}
