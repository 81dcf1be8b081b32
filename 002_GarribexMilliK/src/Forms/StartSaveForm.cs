/*
 * The name lives only in nameLabel.Text: the Change button opens a TextEntryDialog seeded with it,
 * and an accepted entry replaces it. The Cancel and OK buttons feed the same OnKeyDown switch as
 * the F1 and F4 keys, and F4 runs OnOK. OnOK turns the name into a path through GetFileName and
 * checks for an existing file before closing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Garribex.MilliKControls;

namespace Garribex.MilliK.Forms
{
    /// <summary>
    /// Asks for the name of a new log file. The name is typed in a TextEntryDialog, and the log is
    /// the .csv file of that name in DeviceDetails.LogFileFolder (Program creates the folder at
    /// start-up). F1 cancels; F4 returns OK with the full path in FileName.
    /// </summary>
    public class StartSaveForm : Form
    {
        /// <summary>
        /// Passed to TextEntryDialog together with the current name and the prompt.
        /// </summary>
        private const int MAXNAMESIZE = 30;

        private System.Windows.Forms.Panel detailsPanel;
        private System.Windows.Forms.Label captionLabel;
        private System.Windows.Forms.Label nameLabel;
        private Garribex.MilliKControls.CommandButton changeButton;
        private System.Windows.Forms.Panel navigationPanel;
        private Garribex.MilliKControls.CommandButton button1;
        private Garribex.MilliKControls.CommandButton button4;

        /// <summary>
        /// This stays "" unless OnOK succeeds, so after Cancel FileName is an empty string, not
        /// null.
        /// </summary>
        private string fileName = "";

        /// <summary>
        /// KeyPreview makes the form's KeyDown see F1 and F4 before the focused control does.
        /// </summary>
        private void InitializeComponent()
        {
            this.detailsPanel = new System.Windows.Forms.Panel();
            this.captionLabel = new System.Windows.Forms.Label();
            this.nameLabel = new System.Windows.Forms.Label();
            this.changeButton = new Garribex.MilliKControls.CommandButton();
            this.navigationPanel = new System.Windows.Forms.Panel();
            this.button1 = new Garribex.MilliKControls.CommandButton();
            this.button4 = new Garribex.MilliKControls.CommandButton();
            this.SuspendLayout();
            this.detailsPanel.BackColor = System.Drawing.Color.White;
            this.detailsPanel.Controls.Add(this.captionLabel);
            this.detailsPanel.Controls.Add(this.nameLabel);
            this.detailsPanel.Controls.Add(this.changeButton);
            this.detailsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.captionLabel.Location = new System.Drawing.Point(10, 40);
            this.captionLabel.Size = new System.Drawing.Size(300, 20);
            this.captionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.nameLabel.Location = new System.Drawing.Point(10, 70);
            this.nameLabel.Size = new System.Drawing.Size(300, 20);
            this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.changeButton.BackColor = System.Drawing.Color.DimGray;
            this.changeButton.ForeColor = System.Drawing.Color.White;
            this.changeButton.LineThickness = 1;
            this.changeButton.Location = new System.Drawing.Point(121, 111);
            this.changeButton.ReverseOnFocus = true;
            this.changeButton.Size = new System.Drawing.Size(78, 31);
            // Clicked is raised both by a click and by Enter while the button has focus.
            this.changeButton.Clicked += new EventHandler<CommandEventArgs>(this.OnEditName);
            this.navigationPanel.BackColor = System.Drawing.SystemColors.Window;
            this.navigationPanel.Controls.Add(this.button4);
            this.navigationPanel.Controls.Add(this.button1);
            this.navigationPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.navigationPanel.Size = new System.Drawing.Size(320, 22);
            this.button1.BackColor = System.Drawing.Color.White;
            this.button1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.button1.ForeColor = System.Drawing.Color.Red;
            this.button1.LineThickness = 1;
            this.button1.Location = new System.Drawing.Point(1, 1);
            this.button1.ReverseOnFocus = true;
            this.button1.Size = new System.Drawing.Size(78, 20);
            this.button1.TabStop = false;
            this.button1.Click += new System.EventHandler(this.OnButtonClick);
            this.button4.BackColor = System.Drawing.Color.White;
            this.button4.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.button4.ForeColor = System.Drawing.Color.Red;
            this.button4.LineThickness = 1;
            this.button4.Location = new System.Drawing.Point(241, 1);
            this.button4.ReverseOnFocus = true;
            this.button4.Size = new System.Drawing.Size(78, 20);
            this.button4.TabStop = false;
            this.button4.Click += new System.EventHandler(this.OnButtonClick);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(320, 215);
            this.ControlBox = false;
            this.Controls.Add(this.detailsPanel);
            this.Controls.Add(this.navigationPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.ResumeLayout(false);
        }

        public StartSaveForm()
        {
            InitializeComponent();

            captionLabel.Text = tr("Log File Name");
            nameLabel.Text = "";
            changeButton.Text = tr("Change");
            button1.Text = tr("Cancel");
            button4.Text = tr("OK");

            // The Tag holds the key each button stands for, and OnButtonClick casts it back to
            // Keys, so every navigation button needs a Keys tag.
            button1.Tag = Keys.F1;
            button4.Tag = Keys.F4;
        }

        /// <summary>
        /// Full path of the chosen log file, set when the form closes with OK.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
        }

        /// <summary>
        /// Path of the log file for an entered name, or null when the name is empty or only
        /// spaces. For example "run 1" gives LogFileFolder + "\run 1.csv".
        /// </summary>
        internal static string GetFileName(string name)
        {
            // Leading and trailing spaces are dropped, so " run 1 " gives "run 1.csv", and an
            // all-space name trims to "" and gives null; nameLabel keeps its untrimmed text.
            name = name.Trim();
            if (name == "")
            {
                return null;
            }

            return DeviceDetails.LogFileFolder + "\\" + name + ".csv";
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            Control button = sender as Control;

            // Routing the click through OnKeyDown makes each button behave exactly like its
            // function key.
            OnKeyDown(this, new KeyEventArgs((Keys)button.Tag));
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F1:
                    DialogResult = DialogResult.Cancel;
                    Close();
                    break;
                case Keys.F4:
                    OnOK();
                    break;
            }
        }

        private void OnEditName(object sender, CommandEventArgs e)
        {
            // The dialog is disposed when the using block ends; on any result other than OK,
            // nameLabel keeps its old text.
            using (TextEntryDialog dialog = new TextEntryDialog(nameLabel.Text, MAXNAMESIZE, tr("Please enter the log file name")))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    nameLabel.Text = dialog.Text;
                }
            }
        }

        // An empty name is refused, and an existing file is replaced only after a Yes; otherwise
        // the form stays open.
        private void OnOK()
        {
            string path = GetFileName(nameLabel.Text);
            if (path == null)
            {
                WarningDialog.Show(tr("The log file must have a name"), tr("Could not save"), WarningDialogButtons.OK, WarningDialogIcon.Error, Localisation.Instance.strings);
                return;
            }

            // Because of short-circuiting, the overwrite question is asked only when the file
            // already exists.
            if (File.Exists(path) &&
                WarningDialog.Show(tr("Log file already present, proceeding will overwrite the existing file.") + "\r\n" + tr("Continue?"),
                    tr("Warning"), WarningDialogButtons.YesNo, WarningDialogIcon.Warning, Localisation.Instance.strings) != DialogResult.Yes)
            {
                return;
            }

            // fileName is set before Close so FileName is ready when ShowDialog returns OK.
            fileName = path;
            DialogResult = DialogResult.OK;
            Close();
        }

        private string tr(string key)
        {
            return Localisation.Instance[key];
        }
    }
}
