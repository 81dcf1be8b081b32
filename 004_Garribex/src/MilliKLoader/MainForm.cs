/*
 * Startup screen that asks three loaders whether the external device holds newer software,
 * firmware or language files. It then either lists the offers for a yes/no answer, or launches the
 * installed program and closes. OnLoad reads each loader's UpdateAvailable before touching
 * UpdateVersion, because those checks are what record the update versions shown in the text. The
 * three statuses are kept in fields so that OnYes installs exactly the parts that were offered.
 * Yes installs and reboots the unit; No, like the no-update path, starts the installed program; F3
 * and F4 mirror the two buttons.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using Garribex.MilliKControls;

namespace Garribex.MilliKLoader {
    public partial class MainForm : Form {
        /// <summary>
        /// Statuses captured once in OnLoad and reused by OnYes to decide which loaders run.
        /// </summary>
        UpdateStatus firmwareUpdate;
        UpdateStatus softwareUpdate;
        UpdateStatus languageUpdate;
        SoftwareLoader softwareLoader = new SoftwareLoader();
        FirmwareLoader firmwareLoader = new FirmwareLoader();
        LanguageLoader languageLoader = new LanguageLoader();

        public MainForm() {
            InitializeComponent();

            // Runs after InitializeComponent so that translated strings replace the designer's
            // default texts.
            Translate();
        }

        private void Translate() {
            titleLabel.Text = tr("Isothermal Technology milliK");
            yesButton.Text = tr("Yes");
            noButton.Text = tr("No");
        }

        private void OnLoad(object sender, EventArgs e) {
            // Wait for the USB drivers to initialize
            Thread.Sleep(5000);

            // Each UpdateAvailable getter touches the file system and records its update version,
            // so each is read once here and the stored value is used afterwards.
            softwareUpdate = softwareLoader.UpdateAvailable;
            firmwareUpdate = firmwareLoader.UpdateAvailable;
            languageUpdate = languageLoader.UpdateAvailable;
            // The prompt is shown if any one part has something to offer; a firmware status of
            // UpdateAvailableFileSize counts as an offer too.
            if (firmwareUpdate == UpdateStatus.UpdateAvailable || firmwareUpdate == UpdateStatus.UpdateAvailableFileSize || softwareUpdate == UpdateStatus.UpdateAvailable || languageUpdate == UpdateStatus.UpdateAvailable) {
                StringBuilder text = new StringBuilder();
                if (softwareUpdate == UpdateStatus.UpdateAvailable) {
                    text.Append(tr("A software update is available") + "\r\n");
                    try {
                        Version current = softwareLoader.CurrentVersion;
                        // Each version line has its own try, so an unreadable version drops only
                        // that line, after a warning, and the rest of the text is still built.
                        text.AppendFormat("    " + tr("Current version: {0}.{1}.{2}, {3}") + "\r\n", current.Major, current.Minor, current.Build, softwareLoader.CurrentDate.ToString("dd MMMM yyyy"));
                    } catch {
                        WarningDialog.Show(tr("Unable to read version details for current version"), tr("Update Error"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
                    }
                    try {
                        Version update = softwareLoader.UpdateVersion;
                        text.AppendFormat("    " + tr("Update version: {0}.{1}.{2}, {3}") + "\r\n", update.Major, update.Minor, update.Build, softwareLoader.UpdateDate.ToString("dd MMMM yyyy"));
                    } catch {
                        WarningDialog.Show(tr("Unable to read version details for update version"), tr("Update Error"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
                    }
                }
                if (firmwareUpdate == UpdateStatus.UpdateAvailable || firmwareUpdate == UpdateStatus.UpdateAvailableFileSize) {
                    if (softwareUpdate == UpdateStatus.UpdateAvailable && languageUpdate != UpdateStatus.UpdateAvailable)
                        text.Append("\r\n");
                    text.Append(tr("A firmware update is available"));
                    // For UpdateAvailableFileSize only the heading is shown, with no version
                    // lines.
                    if (firmwareUpdate == UpdateStatus.UpdateAvailable) {
                        text.Append("\r\n");
                        try {
                            Version current = firmwareLoader.CurrentVersion;
                            text.AppendFormat("    " + tr("Current version: {0}.{1}.{2}.{3}, {4}") + "\r\n", current.Major, current.Minor, current.Build, current.Revision, firmwareLoader.CurrentDate.ToString("dd MMMM yyyy"));
                        } catch {
                            WarningDialog.Show(tr("Unable to read version details for current version"), tr("Update Error"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
                        }
                        try {
                            Version update = firmwareLoader.UpdateVersion;
                            text.AppendFormat("    " + tr("Update version: {0}.{1}.{2}.{3}, {4}") + "\r\n", update.Major, update.Minor, update.Build, update.Revision, firmwareLoader.UpdateDate.ToString("dd MMMM yyyy"));
                        } catch {
                            WarningDialog.Show(tr("Unable to read version details for update version"), tr("Update Error"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
                        }
                    }
                }
                if (languageUpdate == UpdateStatus.UpdateAvailable) {
                    if (softwareUpdate != UpdateStatus.UpdateAvailable || firmwareUpdate != UpdateStatus.UpdateAvailable)
                        text.Append("\r\n");
                    text.Append(tr("A language update is available") + "\r\n");
                    try {
                        Version current = languageLoader.CurrentVersion;
                        // Unlike the other blocks, a failure here adds no line and shows no
                        // warning; for example, with no installed en-US.csv, CurrentVersion is
                        // null and reading Major throws.
                        text.AppendFormat("    " + tr("Current version: {0}.{1}.{2}.{3}, {4}") + "\r\n", current.Major, current.Minor, current.Build, current.Revision, languageLoader.CurrentDate.ToString("dd MMMM yyyy"));
                    } catch { }
                    try {
                        Version update = languageLoader.UpdateVersion;
                        text.AppendFormat("    " + tr("Update version: {0}.{1}.{2}.{3}, {4}") + "\r\n", update.Major, update.Minor, update.Build, update.Revision, languageLoader.UpdateDate.ToString("dd MMMM yyyy"));
                    } catch {
                        WarningDialog.Show(tr("Unable to read version details for update language version"), tr("Update Error"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
                    }
                }
                text.AppendLine();
                text.Append(tr("Do you wish to update?"));
                // The built text replaces the designer's sample text in the label, and the buttons
                // then wait for the user.
                updateText.Text = text.ToString();
            } else {
                // With nothing to offer, only the software status picks a message; firmware and
                // language statuses are not reported, and any status without a case leaves prompt
                // empty.
                String title = "";
                String prompt = "";
                switch (softwareUpdate) {
                    case UpdateStatus.NoDevice:
                        title = tr("Update Failed");
                        prompt = tr("No external device was found");
                        break;
                    case UpdateStatus.NoUpdateOnDevice:
                        title = tr("Update Failed");
                        prompt = tr("No updates were found");
                        break;
                    case UpdateStatus.NoNewerUpdateOnDevice:
                        title = tr("No Update Necessary");
                        prompt = tr("Your software is up to date");
                        break;
                    case UpdateStatus.NoLibraries:
                        title = tr("No Libraries Present");
                        prompt = tr("Update versions of the milliK libraries were not present");
                        break;
                    case UpdateStatus.IncorrectLibraryVersions:
                        title = tr("Incorrect Library Versions");
                        prompt = tr("The milliK libraries don't have the same version as milliK");
                        break;
                }
                // The message is shown only when one was chosen and Program.AlwaysPrompt is set;
                // the installed program is launched either way.
                if (prompt != "" && Program.AlwaysPrompt)
                    WarningDialog.Show(prompt, title, WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);
                softwareLoader.LaunchMilliK();
                Close();
            }
        }

        /// <summary>
        /// Installs firmware, then software, then language, each only if it was offered in OnLoad,
        /// and then always asks for a reboot; the software and language loaders report their own
        /// errors with dialogs, and the reboot follows regardless.
        /// </summary>
        private void OnYes(object sender, EventArgs e) {
            if (firmwareUpdate == UpdateStatus.UpdateAvailable || firmwareUpdate == UpdateStatus.UpdateAvailableFileSize)
                firmwareLoader.UpdateFirmware();
            if (softwareUpdate == UpdateStatus.UpdateAvailable)
                softwareLoader.UpdateMilliK();
            if (languageUpdate == UpdateStatus.UpdateAvailable)
                languageLoader.UpdateLanguage();
            WarningDialog.Show(tr("The milliK will now reboot to complete the update"), tr("Complete Update"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
            // Forces a reset through SoftwareLoader; Close runs only if that call returns.
            softwareLoader.RebootMilliK();
            Close();
        }

        /// <summary>
        /// Declining skips all updates and starts the installed program.
        /// </summary>
        private void OnNo(object sender, EventArgs e) {
            softwareLoader.LaunchMilliK();
            Close();
        }

        /// <summary>
        /// Wired to the form and to both buttons, so F3 and F4 act as Yes and No whichever control
        /// has focus; setting Handled stops further processing of the key.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.F3) {
                OnYes(yesButton, new EventArgs());
                e.Handled = true;
            } else if (e.KeyCode == Keys.F4) {
                OnNo(noButton, new EventArgs());
                e.Handled = true;
            }
        }

        /// <summary>
        /// The keys are the English texts themselves, and Localisation.Instance maps them to the
        /// active language.
        /// </summary>
        private static String tr(String key) {
            return Localisation.Instance[key];
        }
    }
}
