/*
 * Lets the user change either the user password or the calibration password through two panels: a
 * command menu that picks which one, and a three-field panel for the old, new and confirmation
 * passwords. Function keys F1 to F4 drive the form, and the four on-screen buttons replay the key
 * stored in their Tag through the same handler. The mode field decides what each key does, and
 * passwordType, set when a menu command runs, decides which password is checked, changed or
 * recovered. When the serial interface is emulating, Password.Instance checks and changes the
 * password; otherwise the calls go to Wrapper with a type character.
 */
using System;
using System.Windows.Forms;
using Garribex.MilliKControls;
using Garribex.MilliKModbus;

namespace Garribex.MilliK.Forms
{
	public partial class ChangePasswordForm : Form
	{
		/// <summary>
		/// Decides which keys OnKeyDown acts on; ShowMenuPanel and ShowPasswordPanel set it
		/// together with the visible panel.
		/// </summary>
		private enum Mode
		{
			Menu,
			Password
		}

		/// <summary>
		/// Set by OnExecuteCommand and read by the validation, change and recovery-key code to pick
		/// user or calibration handling.
		/// </summary>
		private enum PasswordType
		{
			User,
			Calibration
		}

		/// <summary>
		/// Source for masking the entry fields: a value of length n is shown as its first n
		/// characters, so a 6-character password shows as six asterisks. Its 20 characters match
		/// EditText's MaxSize, which keeps Substring in range.
		/// </summary>
		private const string passwordFill = "********************";

		/// <summary>
		/// Entered values are held as plain strings and cleared each time the password panel is
		/// shown.
		/// </summary>
		private string oldPassword = "";
		private string newPassword1 = "";
		private string newPassword2 = "";

		private Mode mode;
		private PasswordType passwordType;

		public ChangePasswordForm()
		{
			InitializeComponent();

			this.keyLabel.Text = tr("Key");
			this.label2.Text = tr("Please call Isothermal Technology and quote the password recovery key below. " +
								  "You will then be given a temporary password which you should enter above.");

			this.captionLabel.Text = tr("Change Password:");

			this.selectionMenu.Labels[0] = tr("Old password:");
			this.selectionMenu.Labels[1] = tr("New password:");
			this.selectionMenu.Labels[2] = tr("Confirm password:");

			this.commandMenu.Items[0] = tr("Change Password");
			this.commandMenu.Items[1] = tr("Change Calibration Password");

			this.button1.Text = tr("Cancel");
			this.label1.Text = tr("Please Select");
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// OnButtonClick reads these tags back, so each button acts like its function key; they
			// are set before the menu panel is first shown.
			this.button1.Tag = Keys.F1;
			this.button2.Tag = Keys.F2;
			this.button3.Tag = Keys.F3;
			this.button4.Tag = Keys.F4;

			ShowMenuPanel();
		}

		private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// In menu mode only F1 acts and closes the form. In password mode F1 returns to the
			// menu, F2 shows the recovery key and F4 validates and applies the change; F3 has no
			// case in either mode.
			switch (mode) {
				case Mode.Menu:
					switch (e.KeyCode) {
						case Keys.F1:
							Close();
							break;
					}
					break;

				case Mode.Password:
					switch (e.KeyCode) {
						case Keys.F1:
							ShowMenuPanel();
							break;

						case Keys.F2:
							ShowPasswordRecoveryPanel();
							break;

						case Keys.F4:
							if (ValidatePasswords()) {
								if (SerialInterface.Instance.IsEmulating == true) {
									switch (this.passwordType) {
										case PasswordType.User:
											Password.Instance.ChangeUserPassword(this.oldPassword, this.newPassword1);
											break;

										case PasswordType.Calibration:
											Password.Instance.ChangeCalibrationPassword(this.oldPassword, this.newPassword1);
											break;
									}
								}
								else {
									switch (this.passwordType) {
										case PasswordType.User:
											Wrapper.ChangeThePassword(this.newPassword1, '\0');
											break;
										case PasswordType.Calibration:
											Wrapper.ChangeThePassword(this.newPassword1, '\u0001');
											break;
									}
								}
	
								// No result is read back from either change call before success is
								// reported, and the menu panel then resets the flow.
								WarningDialog.Show(tr("Password changed successfully"), tr("Password Changed"),
												   WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);

								ShowMenuPanel();
							}
							break;
					}
					break;
			}
		}

		private void OnButtonClick(object sender, EventArgs e)
		{
			// The sender must be one of the four buttons whose Tag holds a Keys value from OnLoad.
			// The key is replayed through OnKeyDown, so clicks and key presses share one path.
			Control ctrl = sender as Control;
			OnKeyDown(this, new KeyEventArgs((Keys)ctrl.Tag));
		}

		private void OnExecuteCommand(object sender, CommandEventArgs e)
		{
			// Index 0 selects the user password and 1 the calibration password; any other index
			// does nothing.
			switch (e.Index) {
				case 0:
					this.passwordType = PasswordType.User;
					this.captionLabel.Text = tr("Change Password:");
					ShowPasswordPanel();
					break;

				case 1:
					this.passwordType = PasswordType.Calibration;
					this.captionLabel.Text = tr("Change Calibration Password:");
					ShowPasswordPanel();
					break;
			}
		}

		private void OnEditSelection(object sender, SelectionEditEventArgs e)
		{
			// Each field is edited through EditText, and its menu item then shows only asterisks
			// of the same length. Cancelling keeps the previous value.
			switch (e.Index) {
				case 0:
					this.oldPassword = EditText(oldPassword, tr("Please enter old password"));
					this.selectionMenu.Items[0] = passwordFill.Substring(0, oldPassword.Length);
					break;

				case 1:
					this.newPassword1 = EditText(newPassword1, tr("Please enter new password"));
					this.selectionMenu.Items[1] = passwordFill.Substring(0, newPassword1.Length);
					break;

				case 2:
					this.newPassword2 = EditText(newPassword2, tr("Please confirm the new password"));
					this.selectionMenu.Items[2] = passwordFill.Substring(0, newPassword2.Length);
					break;
			}
		}

		/// <summary>
		/// Resets the form to the menu, selects the first command and labels only the F1 button.
		/// </summary>
		private void ShowMenuPanel()
		{
			this.mode = Mode.Menu;

			this.passwordPanel.Visible = false;

			this.menuPanel.Visible = true;
			this.menuPanel.BringToFront();

			this.commandMenu.SelectedIndex = 0;
			this.commandMenu.Focus();

			SetButtonText(tr("Close"), "", "", "");
		}

		private void ShowPasswordPanel()
		{
			// Hides the recovery panel and clears all three entries and their masks, so each visit
			// starts empty; only Cancel (F1) and OK (F4) are labelled.
			this.passwordRecoverPanel.Visible = false;

			this.mode = Mode.Password;

			this.menuPanel.Visible = false;

			this.passwordPanel.Visible = true;
			this.passwordPanel.BringToFront();

			this.selectionMenu.SelectedIndex = 0;
			this.selectionMenu.Focus();

			this.oldPassword = "";
			this.newPassword1 = "";
			this.newPassword2 = "";

			this.selectionMenu.Items[0] = "";
			this.selectionMenu.Items[1] = "";
			this.selectionMenu.Items[2] = "";

			SetButtonText(tr("Cancel"), "", "", tr("OK"));
		}

		private void ShowPasswordRecoveryPanel()
		{
			// The key comes from Wrapper for the current password type. The first field is
			// relabelled so the temporary password is typed there, and ValidatePasswords then
			// checks it as the old password.
			string key = "";
			switch (this.passwordType) {
				case PasswordType.User:
					key = Wrapper.GeneratePasswordRecoveryKey('\0');
					break;

				case PasswordType.Calibration:
					key = Wrapper.GeneratePasswordRecoveryKey('\u0001');
					break;
			}

			keyLabel.Text = tr("Key:") + " " + key;
			this.passwordRecoverPanel.Visible = true;
			this.selectionMenu.Labels[0] = tr("Temp Password");
			this.selectionMenu.Refresh();
		}

		private void SetButtonText(string button1Text, string button2Text, string button3Text, string button4Text)
		{
			this.button1.Text = button1Text;
			this.button1.Invalidate();
			this.button2.Text = button2Text;
			this.button2.Invalidate();
			this.button3.Text = button3Text;
			this.button3.Invalidate();
			this.button4.Text = button4Text;
			this.button4.Invalidate();

			// Only labelled buttons reverse on focus, so blank buttons give no focus highlight.
			button1.ReverseOnFocus = (this.button1.Text != "");
			button2.ReverseOnFocus = (this.button2.Text != "");
			button3.ReverseOnFocus = (this.button3.Text != "");
			button4.ReverseOnFocus = (this.button4.Text != "");
		}


		/// <summary>
		/// Opens a masked entry dialog that allows 4 to 20 characters and is prefilled with the
		/// current value. Any result other than OK returns the value unchanged.
		/// </summary>
		private string EditText(string text, string caption)
		{
			string original = text;

			using (TextEntryDialog dialog = new TextEntryDialog()) {
				dialog.Caption = caption;
				dialog.PasswordInput = true;
				dialog.MinSize = 4;
				dialog.MaxSize = 20;
				dialog.Text = text;

				dialog.ShowDialog();
				if (dialog.DialogResult == DialogResult.OK)
					return dialog.Text;
				else
					return original;
			}
		}

		/// <summary>
		/// Checks run in order and stop at the first failure, each with its own warning. The old
		/// password is checked against the store chosen by emulation mode and passwordType, then
		/// the lengths, then the text, then that the value is not blank after trimming. For
		/// example, "abcd" and "abcde" fail at the length check, while four spaces typed twice pass
		/// both match checks but fail the blank check.
		/// </summary>
		private bool ValidatePasswords()
		{
			bool valid = false;
			if (SerialInterface.Instance.IsEmulating == true) {
				switch (this.passwordType) {
					case PasswordType.User:
						valid = Password.Instance.IsValidUserPassword(this.oldPassword);
						break;

					case PasswordType.Calibration:
						valid = Password.Instance.IsValidCalibrationPassword(this.oldPassword);
						break;
				}
			}
			else {
				switch (this.passwordType) {
					case PasswordType.User:
						valid = Wrapper.ValidatePassword(oldPassword, '\0');
						break;
					case PasswordType.Calibration:
						valid = Wrapper.ValidatePassword(oldPassword, '\u0001');
						break;
				}
			}

			if (!valid) {
				WarningDialog.Show(tr("The old password entered was incorrect"), tr("Could not change password"),
								   WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
				return false;
			}

			if (this.newPassword1.Length != this.newPassword2.Length) {
				WarningDialog.Show(tr("The two new passwords entered are a different length"), tr("Could not change password"),
								   WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
				return false;
			}

			if (this.newPassword1 != this.newPassword2) {
				WarningDialog.Show(tr("The two new passwords entered do not match"), tr("Could not change password"),
								   WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
				return false;
			}

			if (this.newPassword1.Trim() == String.Empty) {
				WarningDialog.Show(tr("The new password cannot be blank"), tr("Could not change password"),
								   WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Looks up display text by key in the shared Localisation table.
		/// </summary>
		private static string tr(string key)
		{
			return Localisation.Instance[key];
		}
	}
}
