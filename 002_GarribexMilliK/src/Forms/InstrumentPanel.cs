/*
 * Shows the instrument command menu as a user control and routes each chosen item to an action.
 * The constructor swaps the designer's English item text for localised strings through tr.
 * OnExecuteCommand dispatches by item position, so the item order and the switch cases have to
 * stay in step. Most actions open a modal form. Backup, restore and software update work against
 * the USB drive, and restore handles duplicates through OnLoadingDuplicate, which shares the
 * restorePasswordProvided flag. F1 to F4 are turned into NavigationKeyPressed events, and date
 * setting reads and writes the device clock through coredll.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Garribex.MilliK.Dialogs;
using Garribex.MilliK.Events;
using Garribex.MilliK.Instrument;
using Garribex.MilliK.Update;

namespace Garribex.MilliK.Forms
{
    /// <summary>
    /// Provides access to the instrument specific functions such as creating/editing/deleting thermometers
    /// </summary>
    public class InstrumentPanel : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private Garribex.MilliKControls.CommandMenu commandMenu;
        /// <summary>
        /// Reset at the start of every restore and set once a password is accepted for a duplicate,
        /// so later single overwrites in the same load skip the prompt.
        /// </summary>
        private bool restorePasswordProvided;
        /// <summary>
        /// Callback supplied by the owner; SetLanguage runs it after the language dialog closes.
        /// </summary>
        private Action updateButtonText;

        #region Constructor
        /// <summary>
        /// Relies on InitializeComponent having added eleven items. Each index here is overwritten
        /// with the translated text of the same command, so positions 0 to 10 keep the meaning
        /// OnExecuteCommand expects.
        /// </summary>
        public InstrumentPanel(Action UpdateButtonText)
        {
            InitializeComponent();
            commandMenu.Items[0] = tr("Create/Edit/Delete Thermometer");
            commandMenu.Items[1] = tr("Backup Thermometers");
            commandMenu.Items[2] = tr("Load Thermometers");
            commandMenu.Items[3] = tr("Manage Logged Data");
            commandMenu.Items[4] = tr("Instrument Settings");
            commandMenu.Items[5] = tr("Restart/Update Software");
            commandMenu.Items[6] = tr("Calibration");
            commandMenu.Items[7] = tr("Change Passwords");
            commandMenu.Items[8] = tr("Set Time/Date");
            commandMenu.Items[9] = tr("Setpoint Temperatures");
            commandMenu.Items[10] = tr("Language");
            updateButtonText = UpdateButtonText;
            commandMenu.ExecuteCommand += OnExecuteCommand;
            commandMenu.Focus();
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.commandMenu = new Garribex.MilliKControls.CommandMenu();
            this.SuspendLayout();
            // 
            // commandMenu
            // 
            this.commandMenu.AutoScroll = true;
            this.commandMenu.BackColor = System.Drawing.SystemColors.Window;
            this.commandMenu.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.commandMenu.ForeColor = System.Drawing.Color.DimGray;
            this.commandMenu.Items.Add("Create/Edit/Delete Thermometer");
            this.commandMenu.Items.Add("Backup Thermometers");
            this.commandMenu.Items.Add("Load Thermometers");
            this.commandMenu.Items.Add("Manage Logged Data");
            this.commandMenu.Items.Add("Instrument Settings");
            this.commandMenu.Items.Add("Restart/Update Software");
            this.commandMenu.Items.Add("Calibration");
            this.commandMenu.Items.Add("Change Passwords");
            this.commandMenu.Items.Add("Set Time/Date");
            this.commandMenu.Items.Add("Setpoint Temperatures");
            this.commandMenu.Items.Add("Language");
            this.commandMenu.LineThickness = 3;
            this.commandMenu.Location = new System.Drawing.Point(33, 5);
            this.commandMenu.Name = "commandMenu";
            this.commandMenu.SelectedIndex = 0;
            this.commandMenu.SelectedItem = "Create/Edit/Delete Thermometer";
            this.commandMenu.Size = new System.Drawing.Size(255, 273);
            this.commandMenu.TabIndex = 2;
            this.commandMenu.Text = "commandMenu1";
            this.commandMenu.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // InstrumentPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.commandMenu);
            this.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.Name = "InstrumentPanel";
            this.Size = new System.Drawing.Size(320, 221);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.ResumeLayout(false);

        }
        #endregion

        #region Key Press
        /// <summary>
        /// Raised from OnKeyDown for F1 to F4, including the simulated F4 in SetLanguage. Nothing
        /// is raised when there are no subscribers.
        /// </summary>
        public event EventHandler<NavigationKeyEventArgs> NavigationKeyPressed;
        #endregion

        #region Event Handlers
        /// <summary>
        /// e.Index is the item position; case 4, labelled Instrument Settings, opens the network
        /// settings form. Any index outside 0 to 10 falls to the default branch, which shows the
        /// raw index and text.
        /// </summary>
        private void OnExecuteCommand(object sender, Garribex.MilliKControls.CommandEventArgs e)
        {
            switch (e.Index)
            {
                case 0:
                    MaintainThermometers();
                    break;
                case 1:
                    BackupThermometers();
                    break;
                case 2:
                    RestoreThermometers();
                    break;
                case 3:
                    ManageLoggedData();
                    break;
                case 4:
                    SetNetworkSettings();
                    break;
                case 5:
                    UpdateSoftware();
                    break;
                case 6:
                    Calibration();
                    break;
                case 7:
                    ChangePassword();
                    break;
                case 8:
                    SetDateTime();
                    break;
                case 9:
                    SetpointTemperatures();
                    break;
                case 10:
                    SetLanguage();
                    break;
                default:
                    MessageBox.Show(string.Format("Index: {0}\nText: {1}", e.Index, e.CommandText));
                    break;
            }
        }
        #endregion Event Handlers

        /// <summary>
        /// Wired to both the panel and the menu in InitializeComponent. F1 to F4 become
        /// NavigationKey1 to NavigationKey4 and are marked handled even with no subscriber; other
        /// keys pass through untouched.
        /// </summary>
        void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
			switch (e.KeyCode)
            {
                case Keys.F1:
                    {
                        if (NavigationKeyPressed != null)
                            NavigationKeyPressed(this, new NavigationKeyEventArgs(NavigationKey.NavigationKey1));
                        e.Handled = true;
                    }
                    break;

                case Keys.F2:
                    {
                        if (NavigationKeyPressed != null)
                            NavigationKeyPressed(this, new NavigationKeyEventArgs(NavigationKey.NavigationKey2));
                        e.Handled = true;
                    }
                    break;

                case Keys.F3:
                    {
                        if (NavigationKeyPressed != null)
                            NavigationKeyPressed(this, new NavigationKeyEventArgs(NavigationKey.NavigationKey3));
                        e.Handled = true;
                    }
                    break;

                case Keys.F4:
                    {
                        if (NavigationKeyPressed != null)
                            NavigationKeyPressed(this, new NavigationKeyEventArgs(NavigationKey.NavigationKey4));
                        e.Handled = true;
                    }
                    break;
            }
        }

        #region Interaction

        private void MaintainThermometers()
        {
            // The using block disposes the form once the modal dialog returns.
            using (ThermometerMaintenanceForm form = new ThermometerMaintenanceForm())
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Stops with an error when no USB drive is present. An existing backup file is only
        /// replaced after a Yes answer; answering No ends without writing or reporting anything.
        /// </summary>
        private void BackupThermometers()
        {
            if (!DeviceDetails.IsUSBPresent)
            {
                Garribex.MilliKControls.WarningDialog.Show(tr("No USB flash drive found"), tr("Backup Failed"), Garribex.MilliKControls.WarningDialogButtons.OK, Garribex.MilliKControls.WarningDialogIcon.Error, Localisation.Instance.strings);
                return;
            }
            bool backup = false;
            if (File.Exists(DeviceDetails.ThermometerBackupPath))
            {
                if (Garribex.MilliKControls.WarningDialog.Show(tr("Backup file already present on drive, proceeding will overwrite the existing file.") + "\r\n" + tr("Continue?"), tr("Warning"), Garribex.MilliKControls.WarningDialogButtons.YesNo, Garribex.MilliKControls.WarningDialogIcon.Question, Localisation.Instance.strings) == DialogResult.Yes)
                {
                    backup = true;
                }
            }
            else
            {
                backup = true;
            }
            if (backup)
            {
                Configuration.Instance.BackupThermometers(DeviceDetails.ThermometerBackupPath);
                // The success dialog is shown as soon as BackupThermometers returns.
                Garribex.MilliKControls.WarningDialog.Show(tr("Thermometers were backed up successfully"), tr("Backup Complete"), Garribex.MilliKControls.WarningDialogButtons.OK, Garribex.MilliKControls.WarningDialogIcon.Information, Localisation.Instance.strings);
            }
        }

        private void RestoreThermometers()
        {
            // Both the USB drive and the backup file must be present before anything is loaded.
            if (!DeviceDetails.IsUSBPresent)
            {
                Garribex.MilliKControls.WarningDialog.Show(tr("No USB flash drive found"), tr("Load Failed"), Garribex.MilliKControls.WarningDialogButtons.OK, Garribex.MilliKControls.WarningDialogIcon.Error, Localisation.Instance.strings);
                return;
            }
            if (!File.Exists(DeviceDetails.ThermometerBackupPath))
            {
                Garribex.MilliKControls.WarningDialog.Show(tr("No backup file is present on the drive."), tr("Load Failed"), Garribex.MilliKControls.WarningDialogButtons.OK, Garribex.MilliKControls.WarningDialogIcon.Question, Localisation.Instance.strings);
                return;
            }
            // Cleared here so a password accepted in an earlier restore does not carry over.
            restorePasswordProvided = false;
            // The duplicate handler is attached only for this load and detached after the summary
            // dialog is shown.
            Configuration.Instance.DuplicateEntry += OnLoadingDuplicate;
            int restoredCount = Configuration.Instance.LoadThermometers(DeviceDetails.ThermometerBackupPath);
            string message = "";
            // The count picks the message: 0 and 1 have their own strings, and for 3 the format
            // string fills {0} to read "3 thermometers were loaded". A negative count would leave
            // the message empty.
            if (restoredCount == 0)
            {
                message = tr("No thermometers were loaded");
            }
            if (restoredCount == 1)
            {
                message = tr("1 thermometer was loaded");
            }
            if (restoredCount > 1)
            {
                message = string.Format(tr("{0} thermometers were loaded"), restoredCount);
            }

            Garribex.MilliKControls.WarningDialog.Show(message, tr("Load Complete"), Garribex.MilliKControls.WarningDialogButtons.OK, Garribex.MilliKControls.WarningDialogIcon.Information, Localisation.Instance.strings);
            Configuration.Instance.DuplicateEntry -= OnLoadingDuplicate;
        }

        private void ManageLoggedData()
        {
            using (ManageDataForm form = new ManageDataForm())
            {
                form.ShowDialog();
            }
        }

        private void SetNetworkSettings()
        {
            using (NetworkSettingsForm form = new NetworkSettingsForm())
            {
                form.ShowDialog();
            }
        }

        #region Software / Firmware Update

        /// <summary>
        /// Mirrors the native SHELLEXECUTEINFO layout field for field under sequential layout.
        /// Because it is a class, it is passed to ShellExecuteEx as a pointer to this block.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        class SHELLEXECUTEEX
        {
            public uint cbSize;
            public uint fMask;
            public IntPtr hwnd;
            public IntPtr lpVerb;
            public IntPtr lpFile;
            public IntPtr lpParameters;
            public IntPtr lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            public IntPtr lpClass;
            public IntPtr hkeyClass;
            public uint dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;
        }

        /// <summary>
        /// Imported from coredll, the Windows CE system library, as are LocalAlloc and LocalFree
        /// below.
        /// </summary>
        [DllImport("coredll", SetLastError = true)]
        static extern int ShellExecuteEx(SHELLEXECUTEEX ex);

        [DllImport("coredll")]
        static extern IntPtr LocalAlloc(int flags, int size);

        [DllImport("coredll")]
        static extern void LocalFree(IntPtr ptr);

        /// <summary>
        /// Requires a USB drive. If the drive holds a MilliKLoader.exe with a higher file version
        /// than the local one, it replaces the local copy after a password and keeps the old copy
        /// as MilliKLoader.bak. Otherwise a password is asked only when SoftwareLoader or
        /// FirmwareLoader reports an update. On every path past these checks, the local loader is
        /// started and the application exits, even when no update was found.
        /// </summary>
        public void UpdateSoftware()
        {
            bool launching = false;
            string localLoader = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\MilliKLoader.exe";
            if (DeviceDetails.IsUSBPresent)
            {
                string updateLoader = DeviceDetails.USBFolder + "\\MilliKLoader.exe";
                if (File.Exists(updateLoader))
                {
                    System.Version localVersion = NativeFile.GetFileVersion(localLoader);
                    System.Version updateVersion = NativeFile.GetFileVersion(updateLoader);
                    // Version comparison goes major, minor, build, then revision, so 1.3.0 counts
                    // as newer than 1.2.9.
                    if (updateVersion > localVersion)
                    {
                        if (Garribex.MilliK.Dialogs.PasswordDialog.PromptForUserPassword(tr("Please enter password")) != DialogResult.OK)
                        {
                            return;
                        }
                        launching = true;
                        string backupLoader = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\MilliKLoader.bak";
                        // The old .bak is removed first because File.Move fails when its
                        // destination exists; File.Delete does nothing when the file is missing.
                        File.Delete(backupLoader);
                        File.Move(localLoader, backupLoader);
                        // After the move the local path is free, so the copy puts the drive's
                        // loader in its place.
                        File.Copy(updateLoader, localLoader, true);
                        Garribex.MilliKControls.WarningDialog.Show(string.Format(tr("Updated software loader to version {0}.{1}.{2}"), updateVersion.Major, updateVersion.Minor, updateVersion.Build), tr("Update Software"), Garribex.MilliKControls.WarningDialogButtons.OK, Garribex.MilliKControls.WarningDialogIcon.Information, Localisation.Instance.strings);
                    }
                }
            }
            else
            {
                Garribex.MilliKControls.WarningDialog.Show(tr("No USB flash drive found"), tr("Launch Error"), Garribex.MilliKControls.WarningDialogButtons.OK, Garribex.MilliKControls.WarningDialogIcon.Error, Localisation.Instance.strings);
                return;
            }

            // The loader must exist locally before launch; without it the method stops with a
            // warning and nothing exits.
            if (!File.Exists(localLoader))
            {
                Garribex.MilliKControls.WarningDialog.Show(tr("Unable to launch software updater") + "\r\n" + string.Format(tr("Unable to find {0}"), localLoader), tr("Launch Error"), Garribex.MilliKControls.WarningDialogButtons.OK, Garribex.MilliKControls.WarningDialogIcon.Warning, Localisation.Instance.strings);
                return;
            }

            // Skipped when the loader was just replaced, since the password was already asked for
            // that.
            if (!launching)
            {
                SoftwareLoader softwareLoader = new SoftwareLoader();
                FirmwareLoader firmwareLoader = new FirmwareLoader();
                if ((softwareLoader.UpdateAvailable == UpdateStatus.UpdateAvailable) || (firmwareLoader.UpdateAvailable == UpdateStatus.UpdateAvailable))
                {
                    if (Garribex.MilliK.Dialogs.PasswordDialog.PromptForUserPassword(tr("Please enter password")) != DialogResult.OK)
                    {
                        return;
                    }
                    launching = true;
                }
            }

            try
            {
                // UTF-16 needs two bytes per character plus a two-byte terminator. A 30-character
                // path gives 62 bytes, of which 60 are copied.
                int fileNameBufferLength = ((localLoader.Length + 1) * 2);
                // Zero-filling the block leaves its last two bytes as the string's null
                // terminator, since the copy stops short of them.
                IntPtr fileNameBuffer = LocalAlloc(64, fileNameBufferLength); // LMEM_FIXED | LMEM_ZEROINIT
                Marshal.Copy(Encoding.Unicode.GetBytes(localLoader), 0, fileNameBuffer, fileNameBufferLength - 2);
                // cbSize 60 is fifteen 4-byte fields, matching this struct with 4-byte pointers. A
                // null verb leaves the choice of action to the shell's default.
                var info = new SHELLEXECUTEEX
                {
                    cbSize = 60,
                    lpFile = fileNameBuffer,
                    fMask = 0,
                    hwnd = IntPtr.Zero,
                    lpVerb = IntPtr.Zero,
                    lpParameters = IntPtr.Zero,
                    lpDirectory = IntPtr.Zero,
                    nShow = 0,
                    hInstApp = IntPtr.Zero,
                    lpIDList = IntPtr.Zero,
                    lpClass = IntPtr.Zero,
                    hkeyClass = IntPtr.Zero,
                    dwHotKey = 0,
                    hIcon = IntPtr.Zero,
                    hProcess = IntPtr.Zero,
                };

                ShellExecuteEx(info);
                // The path buffer has to stay allocated until ShellExecuteEx has read it, so it is
                // freed only after the call.
                LocalFree(fileNameBuffer);
            }
            catch
            {
                Garribex.MilliKControls.WarningDialog.Show(tr("Unable to launch software updater"), tr("Launch Error"), Garribex.MilliKControls.WarningDialogButtons.OK, Garribex.MilliKControls.WarningDialogIcon.Warning, Localisation.Instance.strings);
                return;
            }

            // When the panel sits two levels inside MainForm, that form is closed before
            // Application.Exit ends the message loop.
            if ((Parent != null) && (Parent.Parent is MainForm))
            {
                (Parent.Parent as MainForm).Close();
            }
            Application.Exit();
        }
        #endregion
        #endregion Interaction

        #region Private Interface

        /// <summary>
        /// Handles DuplicateEntry while RestoreThermometers runs. Cancelling the dialog sets
        /// OverwriteNone. OverwriteAll always needs a password, while OverwriteOnce needs one only
        /// until the first success in this restore. For example, OverwriteOnce with a good password
        /// sets the flag, and a second OverwriteOnce is then accepted without asking. A refused
        /// password downgrades the choice to OverwriteNone; any other action passes through as
        /// chosen.
        /// </summary>
        void OnLoadingDuplicate(object sender, OverwriteEventArgs e)
        {
            using (OverwriteDialog form = new OverwriteDialog(string.Format(tr("Thermometer {0} already exists"), e.Name)))
            {
                form.ShowDialog();
                if (form.DialogResult == DialogResult.OK)
                {
                    e.Action = form.Action;
                    if ((form.Action == OverwriteAction.OverwriteAll) || ((form.Action == OverwriteAction.OverwriteOnce) && !restorePasswordProvided))
                    {
                        if (Garribex.MilliK.Dialogs.PasswordDialog.PromptForUserPassword() == DialogResult.OK)
                        {
                            restorePasswordProvided = true;
                        }
                        else
                        {
                            e.Action = OverwriteAction.OverwriteNone;
                        }
                    }
                }
                else
                {
                    e.Action = OverwriteAction.OverwriteNone;
                }
            }
        }

        private void Calibration()
        {
            using (CalibrationForm form = new CalibrationForm())
            {
                form.ShowDialog();
            }
        }

        private void ChangePassword()
        {
            using (ChangePasswordForm form = new ChangePasswordForm())
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Eight 16-bit fields in the native SYSTEMTIME order, filled by GetLocalTime and read by
        /// SetLocalTime.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        [DllImport("coredll.dll")]
        static extern void GetLocalTime(ref SYSTEMTIME lpSystemTime);
        [DllImport("coredll.dll", SetLastError = true)]
        static extern uint SetLocalTime(ref SYSTEMTIME lpSystemTime);

        /// <summary>
        /// Pre-fills the dialog from the device clock, dropping milliseconds. On OK the date fields
        /// are written back into the same struct, so wMilliseconds keeps the value read earlier.
        /// The chosen date format is saved to the configuration before the clock is set.
        /// </summary>
        private void SetDateTime()
        {
            using (DateEntryDialog form = new DateEntryDialog())
            {
                SYSTEMTIME systemTime = new SYSTEMTIME();
                GetLocalTime(ref systemTime);
                form.Caption = tr("Please enter the current date and time");
                form.EnterTime = true;
                form.EnterFormat = true;
                form.Format = Configuration.Instance.DateFormat;
                form.Date = new DateTime((int)systemTime.wYear, (int)systemTime.wMonth, (int)systemTime.wDay, (int)systemTime.wHour, (int)systemTime.wMinute, (int)systemTime.wSecond);
                if (form.ShowDialog() == DialogResult.OK)
                {
                    systemTime.wYear = (ushort)form.Date.Year;
                    systemTime.wMonth = (ushort)form.Date.Month;
                    systemTime.wDay = (ushort)form.Date.Day;
                    // DayOfWeek casts Sunday to 0 through Saturday to 6, which is the same
                    // numbering SYSTEMTIME uses.
                    systemTime.wDayOfWeek = (ushort)form.Date.DayOfWeek;
                    systemTime.wHour = (ushort)form.Date.Hour;
                    systemTime.wMinute = (ushort)form.Date.Minute;
                    systemTime.wSecond = (ushort)form.Date.Second;
                    Configuration.Instance.DateFormat = form.Format;
                    Configuration.Instance.SaveConfiguration();
                    SetLocalTime(ref systemTime);
                }
            }
        }

        /// <summary>
        /// Returns the current date/time reported by the instrument
        /// </summary>
        public static DateTime GetInstrumentTime()
        {
            // Gives seconds resolution only; the milliseconds read from the clock are discarded.
            SYSTEMTIME systemTime = new SYSTEMTIME();
            GetLocalTime(ref systemTime);
            return new DateTime((int)systemTime.wYear, (int)systemTime.wMonth, (int)systemTime.wDay, (int)systemTime.wHour, (int)systemTime.wMinute, (int)systemTime.wSecond);
        }

        public static void SetInstrumentTime(DateTime time)
        {
            // wMilliseconds is left at zero because the initializer does not set it.
            SYSTEMTIME systemTime = new SYSTEMTIME
            {
                wYear = (ushort)time.Year,
                wMonth = (ushort)time.Month,
                wDay = (ushort)time.Day,
                wDayOfWeek = (ushort)time.DayOfWeek,
                wHour = (ushort)time.Hour,
                wMinute = (ushort)time.Minute,
                wSecond = (ushort)time.Second
            };
            SetLocalTime(ref systemTime);
        }

        private void SetpointTemperatures()
        {
            using (SetpointTemperaturesForm form = new SetpointTemperaturesForm())
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// After the dialog closes, an F4 press is simulated with a null sender so
        /// NavigationKeyPressed fires with NavigationKey4. The owner's callback then runs, and the
        /// menu selection moves to item 8.
        /// </summary>
        private void SetLanguage()
        {
            using (SelectLanguageForm form = new SelectLanguageForm())
            {
                form.ShowDialog();
                OnKeyDown(null, new KeyEventArgs(Keys.F4));
                updateButtonText();
                commandMenu.SelectedIndex = 8;
            }
        }
        #endregion Private Interface

        /// <summary>
        /// Looks up the English text, used as the key, in the Localisation singleton.
        /// </summary>
        private static string tr(string key)
        {
            return Localisation.Instance[key];
        }
    }
}
