using System.Windows.Forms;
using Garribex.MilliKControls;

namespace Garribex.MilliK.Dialogs
{
    /// <summary>
    /// Provides a class to show a password entry dialog
    /// </summary>
    public static class PasswordDialog
    {
        /// <summary>
        /// Prompts the user for the user password
        /// </summary>
        /// <returns></returns>
        public static DialogResult PromptForUserPassword()
        {
            return PromptForPassword(PasswordType.User, "");
        }

        /// <summary>
        /// Prompts the user for the user password
        /// </summary>
        /// <param name="caption">Optional caption for the form, pass
        /// empty string to ignore</param>
        /// <returns></returns>
        public static DialogResult PromptForUserPassword(string caption)
        {
            return PromptForPassword(PasswordType.User, caption);
        }

        /// <summary>
        /// Prompts the user for the calibration password
        /// </summary>
        /// <returns></returns>
        public static DialogResult PromptForCalibrationPassword()
        {
            return PromptForPassword(PasswordType.Calibration, "");
        }

        

        /// <summary>
        /// Prompts the user for the calibration password
        /// </summary>
        /// <param name="caption">Optional caption for the form, pass
        /// empty string to ignore</param>
        /// <returns></returns>
        public static DialogResult PromptForCalibrationPassword(string caption)
        {
            return PromptForPassword(PasswordType.Calibration, caption);
        }

        /// <summary>
        /// Repeats the prompt until a password validates or the user cancels, either in the entry
        /// dialog or in the warning after a wrong entry. Returns OK only after successful
        /// validation.
        /// </summary>
        private static DialogResult PromptForPassword(PasswordType passwordType, string caption)
        {
            bool passwordEntered = false;
            while (passwordEntered != true)
            {
                using (TextEntryDialog dlg = new TextEntryDialog())
                {
                    // An empty caption falls back to the localised default prompt.
                    dlg.Caption = (caption != "")?caption:TR("A password is required to continue");
                    dlg.PasswordInput = true;
                    dlg.Text = "";
                    // Input is limited to 20 characters.
                    dlg.MaxSize = 20;
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        // In emulation the password is checked locally through Password. Otherwise
                        // it goes to Wrapper, where the second argument selects the user or the
                        // calibration password.
                        if (SerialInterface.Instance.IsEmulating)
                        {
                            switch (passwordType)
                            {
                                case PasswordType.User:
                                    passwordEntered = Password.Instance.IsValidUserPassword(dlg.Text);
                                    break;
                                case PasswordType.Calibration:
                                    passwordEntered = Password.Instance.IsValidCalibrationPassword(dlg.Text);
                                    break;
                            }
                        }
                        else
                        {
                            switch (passwordType)
                            {
                                case PasswordType.User:
                                    passwordEntered = Wrapper.ValidatePassword(dlg.Text, '\0');
                                    break;
                                case PasswordType.Calibration:
                                    passwordEntered = Wrapper.ValidatePassword(dlg.Text, '\u0001');
                                    break;
                            }

                        }
                        // OK on the warning opens a fresh entry dialog. Cancel leaves the loop
                        // with passwordEntered still false.
                        if (!passwordEntered)
                        {
                            string okKey = (string)Localisation.Instance.strings["Cancel"];
                            /*Something is wrong with the password*/                           
                            if (WarningDialog.Show(TR("Password entered is incorrect"),
                            TR("Invalid Password"),
                            WarningDialogButtons.OKCancel,
                            WarningDialogIcon.Warning,
                            Localisation.Instance.strings) == DialogResult.Cancel)
                                break;
                        }
                    }
                    else
                        break; //the uset pressed cancel
                }
            }

            if (!passwordEntered)
                return DialogResult.Cancel;

            return DialogResult.OK;
        }

        /// <summary>
        /// A key with no translation comes back unchanged, so the key text itself is shown.
        /// </summary>
        private static string TR(string key)
        {
            return Localisation.Instance[key];
        }

        private enum PasswordType
        {
            User,
            Calibration
        }
    }
}
