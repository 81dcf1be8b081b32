/*
 * Presents a four-item data menu on a borderless form and carries out the chosen action on the CSV
 * log files, either in the device's log folder or on a USB drive. A command reaches
 * OnExecuteCommand from the menu's ExecuteCommand event or from F4, which OnKeyDown turns into the
 * menu's selected index; F1 closes the form. The buttons in the bottom panel hold Keys values in
 * Tag, so a click is replayed as the matching key press. Backup copies logs to a per-serial-number
 * USB folder and asks before overwriting. Clearing deletes them after a confirmation and a
 * password, and review lets the user pick a file and opens it in a ReviewDataForm.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Garribex.MilliKControls;
using Garribex.MilliK.Logging;
using Garribex.MilliK.Dialogs;
using Garribex.MilliK.Events;

namespace Garribex.MilliK.Forms
{
	public class ManageDataForm : Form
	{
		private IContainer components;
		private MainMenu mainMenu1;
		private CommandMenu commandMenu;
		private Panel navigationPanel;
		private CommandButton button1;
		private CommandButton button2;
		private CommandButton button3;
		private CommandButton button4;

		public ManageDataForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Designer texts are replaced here by translated ones, so this must come after
			// InitializeComponent. The menu slots are assigned by index and rely on the four items
			// it added, and the left button's designer text "Exit" becomes "Cancel".
			this.button1.Text = tr("Cancel");
			this.button4.Text = tr("OK");
			commandMenu.Items[0] = tr("Backup Logged Data");
			commandMenu.Items[1] = tr("Clear Logged Data");
			commandMenu.Items[2] = tr("Review Internal Data");
			commandMenu.Items[3] = tr("Review External Data");
			commandMenu.ExecuteCommand += new EventHandler<CommandEventArgs>(OnExecuteCommand);
			commandMenu.Focus();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.commandMenu = new CommandMenu();
			this.navigationPanel = new Panel();
			this.button1 = new CommandButton();
			this.button2 = new CommandButton();
			this.button3 = new CommandButton();
			this.button4 = new CommandButton();
			this.navigationPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// commandMenu
			// 
			this.commandMenu.AutoScroll = true;
			this.commandMenu.BackColor = SystemColors.Window;
			this.commandMenu.Font = new Font("Tahoma", 9F, FontStyle.Regular);
			this.commandMenu.ForeColor = Color.DimGray;
			this.commandMenu.Items.Add("Backup Logged Data");
			this.commandMenu.Items.Add("Clear Logged Data");
			this.commandMenu.Items.Add("Review Internal Data");
			this.commandMenu.Items.Add("Review External Data");
			this.commandMenu.LineThickness = 3;
			this.commandMenu.Location = new Point(38, 53);
			this.commandMenu.Name = "commandMenu";
			this.commandMenu.SelectedIndex = 0;
			this.commandMenu.SelectedItem = "Backup Logged Data";
			this.commandMenu.Size = new Size(255, 92);
			this.commandMenu.TabIndex = 4;
			this.commandMenu.Text = "commandMenu1";
			this.commandMenu.KeyDown += new KeyEventHandler(this.OnKeyDown);
			// 
			// navigationPanel
			// 
			this.navigationPanel.BackColor = Color.White;
			this.navigationPanel.Controls.Add(this.button1);
			this.navigationPanel.Controls.Add(this.button2);
			this.navigationPanel.Controls.Add(this.button3);
			this.navigationPanel.Controls.Add(this.button4);
			this.navigationPanel.Dock = DockStyle.Bottom;
			this.navigationPanel.Location = new Point(0, 193);
			this.navigationPanel.Name = "navigationPanel";
			this.navigationPanel.Size = new Size(320, 22);
			// 
			// button1
			// 
			this.button1.BackColor = Color.White;
			this.button1.Font = new Font("Tahoma", 10F, FontStyle.Regular);
			this.button1.ForeColor = Color.Red;
			this.button1.LineThickness = 1;
			this.button1.Location = new Point(1, 1);
			this.button1.Name = "button1";
			this.button1.ReverseOnFocus = false;
			this.button1.Size = new Size(78, 20);
			this.button1.TabIndex = 15;
			this.button1.TabStop = false;
			this.button1.Tag = Keys.F1;
			this.button1.Text = "Exit";
			this.button1.Click += new EventHandler(this.OnButtonClick);
			// 
			// button2
			// 
			this.button2.BackColor = Color.White;
			this.button2.Font = new Font("Tahoma", 10F, FontStyle.Regular);
			this.button2.ForeColor = Color.Red;
			this.button2.LineThickness = 1;
			this.button2.Location = new Point(81, 1);
			this.button2.Name = "button2";
			this.button2.ReverseOnFocus = false;
			this.button2.Size = new Size(78, 20);
			this.button2.TabIndex = 15;
			this.button2.TabStop = false;
			this.button2.Tag = Keys.F2;
			this.button2.Click += new EventHandler(this.OnButtonClick);
			// 
			// button3
			// 
			this.button3.BackColor = Color.White;
			this.button3.Font = new Font("Tahoma", 10F, FontStyle.Regular);
			this.button3.ForeColor = Color.Red;
			this.button3.LineThickness = 1;
			this.button3.Location = new Point(161, 1);
			this.button3.Name = "button3";
			this.button3.ReverseOnFocus = false;
			this.button3.Size = new Size(78, 20);
			this.button3.TabIndex = 15;
			this.button3.TabStop = false;
			this.button3.Tag = Keys.F3;
			this.button3.Click += new EventHandler(this.OnButtonClick);
			// 
			// button4
			// 
			this.button4.BackColor = Color.White;
			this.button4.Font = new Font("Tahoma", 10F, FontStyle.Regular);
			this.button4.ForeColor = Color.Red;
			this.button4.LineThickness = 1;
			this.button4.Location = new Point(241, 1);
			this.button4.Name = "button4";
			this.button4.ReverseOnFocus = false;
			this.button4.Size = new Size(78, 20);
			this.button4.TabIndex = 15;
			this.button4.TabStop = false;
			this.button4.Tag = Keys.F4;
			this.button4.Click += new EventHandler(this.OnButtonClick);
			// 
			// ManageDataForm
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = SystemColors.Window;
			this.ClientSize = new Size(320, 215);
			this.ControlBox = false;
			this.Controls.Add(this.navigationPanel);
			this.Controls.Add(this.commandMenu);
			this.FormBorderStyle = FormBorderStyle.None;
			this.Name = "ManageDataForm";
			this.Text = "ReviewForm";
			this.KeyDown += new KeyEventHandler(this.OnKeyDown);
			this.navigationPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void OnExecuteCommand(
			object sender,
			CommandEventArgs e)
		{
			// e.Index is the menu position: 0 backs up, 1 clears, 2 reviews from the log folder,
			// and 3 reviews from the USB folder, which first needs a drive to be present.
			switch(e.Index)
			{
			case 0: BackupLoggedData(); break;
			case 1: ClearLoggedData(); break;
			case 2: ReviewData(DeviceDetails.LogFileFolder); break;
			case 3: 
				if (!DeviceDetails.IsUSBPresent)
				{
					WarningDialog.Show(tr("No USB flash drive found"), tr("Could not continue"), WarningDialogButtons.OK, WarningDialogIcon.Warning, Localisation.Instance.strings);
					return; 
				}
				else
				{
					ReviewData(DeviceDetails.USBFolder);
				}
				break;
			default:
				// Any other index is shown raw together with its command text.
				MessageBox.Show(String.Format("Index: {0}\nText: {1}", e.Index, e.CommandText));
				break;
			}
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// Only F1 and F4 act here; F2 and F3, which the middle buttons send, fall through with
			// no effect.
			switch (e.KeyCode)
			{
			case Keys.F1:

				Close();
				break;

			case Keys.F4:

				// A key press carries no command text, so an empty string is passed along with the
				// selected index.
				OnExecuteCommand(null, new CommandEventArgs(commandMenu.SelectedIndex, ""));
				break;
			}
		}

		private void BackupLoggedData()
		{
			if (!DeviceDetails.IsUSBPresent)
			{
				WarningDialog.Show(tr("No USB flash drive found"), tr("Backup Failed"), WarningDialogButtons.OK, WarningDialogIcon.Warning,  Localisation.Instance.strings);
				return;
			}

			// Backups go to the USB folder under MilliK and then the serial number, so each
			// device's logs stay in their own folder. The folder is created if it is missing, and
			// a failure to create it ends the backup.
			string destPath = String.Format(@"{0}\MilliK\{1}", DeviceDetails.USBFolder, SerialInterface.Instance.SerialNumber);
			if (!System.IO.Directory.Exists(destPath))
			{
				try
				{
					System.IO.Directory.CreateDirectory(destPath);
				}
				catch
				{
					WarningDialog.Show(tr("Could not create folder for backup"), tr("Backup Failed"), WarningDialogButtons.OK, WarningDialogIcon.Warning,  Localisation.Instance.strings);
					return;
				}
			}

			// Only *.csv files in the log folder are copied. If none are found the backup stops
			// here, although the destination folder may already have been created.
			string[] sourceFiles = System.IO.Directory.GetFiles(DeviceDetails.LogFileFolder, "*.csv");
			if (sourceFiles.Length == 0)
			{
				WarningDialog.Show(tr("No files were found to backup"), tr("Backup Failed"), WarningDialogButtons.OK, WarningDialogIcon.Information,  Localisation.Instance.strings);
				return;
			}

			// copy all the files in the logs folder to the selected USB drive
			int copyCounter = 0;
			int failCounter = 0;
			using (ProgressDialog backupDialog = new ProgressDialog())
			{
				backupDialog.Title = tr("Backup Logged Data");
				backupDialog.SetRange(0, sourceFiles.Length);
				backupDialog.Value = 0;
				backupDialog.Show();
				Application.DoEvents();
				// These flags carry the user's choice from one clash to the next.
				// overwriteSelected records that the password was accepted once, so later
				// overwrite choices don't ask for it again. alwaysOverwrite or neverOverwrite stop
				// the dialog from being shown for the remaining files.
				bool overwriteSelected = false;
				bool alwaysOverwrite = false;
				bool neverOverwrite = false;
				bool overwrite;
				int i = 0;
				foreach (string fromPath in sourceFiles)
				{
					backupDialog.Information = String.Format(tr("Backing up file {0} of {1}"), i+1, sourceFiles.Length);
					Application.DoEvents();

					string toPath = System.IO.Path.Combine(destPath, System.IO.Path.GetFileName(fromPath));
					overwrite = true;
					if (System.IO.File.Exists(toPath))
					{
						if (!alwaysOverwrite && !neverOverwrite)
						{
							using (OverwriteDialog od = new OverwriteDialog(String.Format(tr("{0} already exists"), System.IO.Path.GetFileNameWithoutExtension(fromPath))))
							{
								od.ShowDialog();
								if (od.DialogResult == DialogResult.OK)
								{
									if (od.Action == OverwriteAction.OverwriteAll || 
										od.Action == OverwriteAction.OverwriteOnce)
									{
										// The password is asked for only until it is accepted
										// once. If it is refused, overwriteSelected stays false,
										// so OverwriteOnce or OverwriteAll leaves this file
										// uncopied and the next clash asks again.
										if (!overwriteSelected)
										{
											// overwrite all the files but enter password once
											if (PasswordDialog.PromptForUserPassword(tr("Please enter password")) == DialogResult.OK)
											{
												overwriteSelected = true;
											}
										}
									}
									switch (od.Action)
									{
										case OverwriteAction.OverwriteNone:
											neverOverwrite = true;
											break;
										case OverwriteAction.OverwriteOnce:
											overwrite = overwriteSelected;
											break;
										case OverwriteAction.OverwriteAll:
											// Example: at the first clash the user picks
											// OverwriteAll and enters the password, so
											// alwaysOverwrite becomes true and every later
											// existing file is overwritten without a dialog.
											alwaysOverwrite = overwriteSelected;
											overwrite = overwriteSelected;
											break;
										case OverwriteAction.NoOverwriteOnce:
											overwrite = false;
											break;
									}
								}
								else
								{
									// Closing the dialog without OK breaks out of the foreach, not
									// just the using block. The remaining files are then neither
									// copied nor counted, and the progress dialog closes.
									break;
								}
							}
						}
						// update overwrite in case always/never overwrite has been selected before
						if (alwaysOverwrite)overwrite = true;
						if (neverOverwrite)overwrite = false;
					}
					// A file skipped by choice counts as neither copied nor failed, so the two
					// totals can add up to less than the number of files.
					if (overwrite)
					{
						try
						{
							// Overwrite is passed as true because the clash was already resolved
							// above; a file that fails to copy is skipped and counted as
							// failed.
							System.IO.File.Copy(fromPath, toPath, true);
							copyCounter ++;
						}
						catch { failCounter ++; }
					}
					i++;
					backupDialog.Value = i;
					Application.DoEvents();
				}
				backupDialog.Close();
			}
			// Both messages can appear after one run, with the failures shown first.
			if (failCounter > 0)
			{
				WarningDialog.Show(String.Format(tr("{0} files could not be copied"), failCounter), tr("Backup Failed"), WarningDialogButtons.OK, WarningDialogIcon.Warning,  Localisation.Instance.strings);
			}
			if (copyCounter > 0)
			{
				string destName = destPath.Replace(@"\Hard Disk", "");	// hack for silly name in upgraded device
				string s1 = String.Format(tr("{0} files were copied"), copyCounter);
				string s2 = tr("Destination: ") + destName;
				string message = s1 + "\r\n" + s2;
				WarningDialog.Show(message, tr("Backup Complete"), WarningDialogButtons.OK, WarningDialogIcon.Information,  Localisation.Instance.strings);
			}
		}

		private void ClearLoggedData()
		{
			string[] sourceFiles = System.IO.Directory.GetFiles(DeviceDetails.LogFileFolder, "*.csv");
			if (sourceFiles.Length == 0)
			{
				WarningDialog.Show(tr("There were no files found to clear"), tr("Clear Failed"), WarningDialogButtons.OK, WarningDialogIcon.Information,  Localisation.Instance.strings);
				return;
			}

			string s1 = String.Format(tr("{0} files are about to be removed."), sourceFiles.Length);
			string s2 = tr("Are you sure you want to continue?");
			string question = s1 + "\r\n" + s2;
			// Files are deleted only after a Yes answer and an accepted password; either refusal
			// returns without a message.
			if (WarningDialog.Show(question, tr("Please Confirm"), WarningDialogButtons.YesNo, WarningDialogIcon.Question, Localisation.Instance.strings) == DialogResult.Yes)
			{
				if (PasswordDialog.PromptForUserPassword(tr("Please enter password")) == DialogResult.OK)
				{
					int n = 0;
					// The try wraps the whole loop, so the first delete that throws ends it, and n
					// reports only the files removed before that.
					try
					{
						foreach (string fileName in sourceFiles)
						{
							// delete files
							System.IO.File.Delete(fileName);
							n ++;
						}
					}
					catch {}

					// tell the user about it
					WarningDialog.Show(String.Format(tr("{0} files were removed"), n), tr("Clear Complete"), WarningDialogButtons.OK, WarningDialogIcon.Information,  Localisation.Instance.strings);
				}
			}
		}

		private void ReviewData(string path)
		{
			// A null result means no files, an error or a cancelled selection; the first two were
			// already reported to the user, so this just returns.
			string filePath = SelectFileToReview(path);
			if (filePath == null)
				return;

			LogDataHolder logData;
			logData = OpenLogFile (filePath);
			if (logData == null)
				return;

			using (ReviewDataForm rdf = new ReviewDataForm(logData))
			{
				rdf.ShowDialog();
			}
		}

		private string SelectFileToReview(string path)
		{
			try
			{
				string[] sourceFiles = System.IO.Directory.GetFiles(path, "*.csv");
				string filePath = null;

				if (sourceFiles.Length == 0)
				{
					WarningDialog.Show(tr("There were no files found to review"), tr("Could not continue"), WarningDialogButtons.OK, WarningDialogIcon.Information,  Localisation.Instance.strings);
					return null;
				}

				// Names are built at the same positions as sourceFiles, so the list's
				// SelectedIndex maps straight back to the full path.
				string[] fileNames = new string[sourceFiles.Length];
				for (int i=0;i<sourceFiles.Length;i++)
				{
					fileNames[i] = System.IO.Path.GetFileNameWithoutExtension(sourceFiles[i]);
				}
				using (ListSelectionDialog dlg = new ListSelectionDialog())
				{
					dlg.Caption = tr("Please select a file to review");
					dlg.Items = fileNames;
					dlg.SelectedItem = fileNames[0];
					dlg.ShowDialog();

					if (dlg.DialogResult == DialogResult.OK)
					{
						filePath = sourceFiles[dlg.SelectedIndex];
					}
				}
				return filePath;
			}
			catch (Exception ex)
			{
				// Any exception while listing, such as a missing folder, is shown by its message
				// and treated as no selection.
				WarningDialog.Show(ex.Message, tr("There were no files found to review"), WarningDialogButtons.OK, WarningDialogIcon.Information,  Localisation.Instance.strings);
				return null;
			}
		}

		private LogDataHolder OpenLogFile(string filePath)
		{
			string errorMessage;
			LogDataHolder logData = LogFileReader.ReadFile(filePath, out errorMessage);
			if (logData == null)
			{
				// The reader's error message is passed through tr like the fixed texts, so it is
				// used as a localisation key.
				WarningDialog.Show(tr(errorMessage), tr("Could not open log file"), WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);
				return null;
			}
			return logData;
		}

		private void OnButtonClick(object sender, System.EventArgs e)
		{
			Control button = sender as Control;
			if (button != null)
			{
				// Each button's Tag holds a Keys value set in InitializeComponent, so a click runs
				// the same path as pressing that function key.
				OnKeyDown(this, new KeyEventArgs((Keys)button.Tag));
			}
		}	

		private static string tr(string key)
		{
			// Texts are looked up using their English wording as the key.
			return Localisation.Instance[key];
		}

		private void ManageDataForm_KeyPress(object sender, KeyPressEventArgs e)
		{
			
		}
	}
}
