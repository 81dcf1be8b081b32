/*
 * Checks a removable folder for a newer copy of the main executable and its two libraries,
 * installs them over the installed copies with .bak backups, and can start the installed
 * executable. UpdateAvailable runs its checks in a fixed order and returns the first failing
 * status. As a side effect it records the update file and its version, which UpdateVersion,
 * UpdateDate and UpdateMilliK then read, so it has to be queried before an update is installed.
 * Failures during install or launch are reported through warning dialogs rather than thrown.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace Garribex.MilliK.Update
{
#region Update status enumeration
  /// <summary>
  /// These are the results of UpdateAvailable; only the last one means every check passed.
  /// </summary>
  public enum UpdateStatus
  {
    NoDevice,
    NoUpdateOnDevice,
    NoNewerUpdateOnDevice,
    NoLibraries,
    IncorrectLibraryVersions,
    UpdateAvailable
  }
#endregion

  /// <summary>
  /// Class to manage the loading and checking in of a software update
  /// </summary>
  public class SoftwareLoader
  {
    public SoftwareLoader()
    {
      // Replaces the field's fixed default with the running assembly's directory, since field
      // initialisers run before this body.
      string folder = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
      this.milliKFolder = folder;
    }

    /// <summary>
    /// Gets or sets the MilliK folder
    /// </summary>
    public string MilliKFolder
    {
      get { return this.milliKFolder; }
      set { this.milliKFolder = value; }
    }

    /// <summary>
    /// Gets or sets the external (probably USB) folder
    /// </summary>
    public string ExternalFolder
    {
      get { return this.externalFolder; }
      set { this.externalFolder = value; }
    }

    /// <summary>
    /// Gets an indication of whether an update is available to be installed
    /// </summary>
    public UpdateStatus UpdateAvailable
    {
      get
      {
        // Any exception not handled by the inner blocks is reported as NoUpdateOnDevice, so the
        // property never throws.
        try
        {
          // Check whether we can find the USB folder
          if (!Directory.Exists(this.externalFolder))
            return UpdateStatus.NoDevice;

          // Check whether we can get version information for the executing version of milliK
          Version currentVersion = this.CurrentVersion;
          // Without an installed executable there is no version to compare against, so this case
          // is reported the same as a missing update.
          if (CurrentVersion == null)
          {
            return UpdateStatus.NoUpdateOnDevice;
          }

          // Check whether there is a valid milliK file available
          string[] files;
          try
          {
            // The pattern has no wildcards, so it finds the named file directly under the folder
            // or nothing; subdirectories are not searched.
            files = Directory.GetFiles(this.externalFolder, "MilliK.exe");
            if (files.Length == 0)
              return UpdateStatus.NoUpdateOnDevice;
          }
          catch
          {
            return UpdateStatus.NoUpdateOnDevice;
          }

          this.updateVersion = GetVersion(files[0]);
          this.updateFile = files[0];

          // Check whether the update version is valid
          if (this.updateVersion == null)
            return UpdateStatus.NoUpdateOnDevice;

          // See whether it is a newer version
          if (this.updateVersion <= currentVersion)
            return UpdateStatus.NoNewerUpdateOnDevice;

          // Check whether the MilliKControls library exists
          try
          {
            files = Directory.GetFiles(this.externalFolder, "MilliKControls.dll");
            if (files.Length == 0)
              return UpdateStatus.NoLibraries;
          }
          catch
          {
            return UpdateStatus.NoLibraries;
          }

          Version libraryVersion = GetVersion(files[0]);
          if (libraryVersion.Major != this.updateVersion.Major)
            return UpdateStatus.IncorrectLibraryVersions;
          if (libraryVersion.Minor != this.updateVersion.Minor)
            return UpdateStatus.IncorrectLibraryVersions;
          if (libraryVersion.Build != this.updateVersion.Build)
            return UpdateStatus.IncorrectLibraryVersions;

          // Check whether the MilliKModbus library exists
          try
          {
            // The Modbus library goes through the same presence and version rules; both libraries
            // must pass before an update is offered.
            files = Directory.GetFiles(this.externalFolder, "MilliKModbus.dll");
            if (files.Length == 0)
              return UpdateStatus.NoLibraries;
          }
          catch
          {
            return UpdateStatus.NoLibraries;
          }

          libraryVersion = GetVersion(files[0]);
          if (libraryVersion.Major != this.updateVersion.Major)
            return UpdateStatus.IncorrectLibraryVersions;
          if (libraryVersion.Minor != this.updateVersion.Minor)
            return UpdateStatus.IncorrectLibraryVersions;
          if (libraryVersion.Build != this.updateVersion.Build)
            return UpdateStatus.IncorrectLibraryVersions;

          return UpdateStatus.UpdateAvailable;
        }
        catch
        {
          return UpdateStatus.NoUpdateOnDevice;
        }
      }
    }

    /// <summary>
    /// Gets the version of the current milliK software
    /// </summary>
    public Version CurrentVersion
    {
      get
      {
        string filename = this.milliKFolder + "\\MilliK.exe";
        if (!File.Exists(filename))
        {
          return null;
        }
        else
        {
          return NativeFile.GetFileVersion(filename);
        }
      }
    }

    /// <summary>
    /// Gets the date of the current milliK software
    /// </summary>
    public DateTime CurrentDate
    {
      get
      {
        string file = this.milliKFolder + "\\MilliK.exe";
        // A missing executable yields the current time instead of an error.
        if (!File.Exists(file))
          return DateTime.Now;

        FileInfo info = new FileInfo(file);
        return info.LastWriteTime;
      }
    }

    /// <summary>
    /// Gets the version of the update software
    /// </summary>
    public Version UpdateVersion
    {
      get { return this.updateVersion; }
    }

    public DateTime UpdateDate
    {
      get 
      {
        // Until UpdateAvailable has found a file, updateFile is null; File.Exists returns false
        // for null, so the current time is returned.
        if (!File.Exists(this.updateFile))
          return DateTime.Now;

        FileInfo info = new FileInfo(this.updateFile);
        return info.LastWriteTime;
      }
    }

    /// <summary>
    /// Launches milliK
    /// </summary>
    public void LaunchMilliK()
    {
      string file = this.milliKFolder + "\\MilliK.exe";
      if (!File.Exists(file))
      {
        Garribex.MilliKControls.WarningDialog.Show(string.Format("Unable to launch milliK\nUnable to find {0}", file),
            "Launch Error", Garribex.MilliKControls.WarningDialogButtons.OK, Garribex.MilliKControls.WarningDialogIcon.Error, Garribex.MilliK.Localisation.Instance.strings);
        return;
      }

      try
      {
        // Starts the executable with no arguments; any failure to start shows an error dialog
        // instead of propagating.
        Process.Start(file, "");
      }
      catch
      {
        Garribex.MilliKControls.WarningDialog.Show("Unable to launch milliK", "Launch Error",
                Garribex.MilliKControls.WarningDialogButtons.OK, Garribex.MilliKControls.WarningDialogIcon.Error, Garribex.MilliK.Localisation.Instance.strings);
      }
    }

    /// <summary>
    /// Updates the MilliK software
    /// </summary>
    public void UpdateMilliK()
    {
      // The installed executable is replaced in three steps: clear the old backup, move the
      // current file to the backup name, then copy the update over it. Deleting a backup that does
      // not exist does not throw, so the first run works too.
      string source = this.updateFile;
      string destination = this.milliKFolder + "\\MilliK.exe"; ;
      string backup = this.milliKFolder + "\\MilliK.bak";
      bool moved = false;

      try
      {
        File.Delete(backup);
        File.Move(destination, backup);
        moved = true;
        File.Copy(source, destination, true);
      }
      catch
      {
        // The flag tells whether the installed file had already been moved aside; only then is the
        // backup copied back, and a failed restore is ignored so the error dialog still shows.
        if (moved)
        {
          try
          {
            File.Copy(backup, destination, true);
          }
          catch
          {
          }
        }
        Garribex.MilliKControls.WarningDialog.Show("Unable to update milliK",
            "Update Error", Garribex.MilliKControls.WarningDialogButtons.OK,
            Garribex.MilliKControls.WarningDialogIcon.Error, Garribex.MilliK.Localisation.Instance.strings);
      }

      // Update the MilliKControls library
      source = this.externalFolder + "\\MilliKControls.dll";
      destination = this.milliKFolder + "\\MilliKControls.dll";
      backup = this.milliKFolder + "\\MilliKControls.bak";

      // Each library is replaced only when the removable folder holds it, and this runs whether or
      // not the executable step succeeded.
      if (File.Exists(source))
      {
        try
        {
          File.Delete(backup);
          File.Move(destination, backup);
          File.Copy(source, destination, true);
        }
        catch
        {
          // The backup is moved back only when no destination file remains and a backup exists.
          if (!File.Exists(destination) && File.Exists(backup))
          {
            try
            {
              File.Move(backup, destination);
            }
            catch
            {
            }
          }
          Garribex.MilliKControls.WarningDialog.Show("Unable to update milliK control library",
            "Update Error", Garribex.MilliKControls.WarningDialogButtons.OK,
            Garribex.MilliKControls.WarningDialogIcon.Error, Garribex.MilliK.Localisation.Instance.strings); ;
        }
      }

      // Update the MilliKModbus library
      source = this.externalFolder + "\\MilliKModbus.dll";
      destination = this.milliKFolder + "\\MilliKModbus.dll";
      backup = this.milliKFolder + "\\MilliKModbus.bak";

      if (File.Exists(source))
      {
        try
        {
          File.Delete(backup);
          File.Move(destination, backup);
          File.Copy(source, destination, true);
        }
        catch
        {
          if (!File.Exists(destination) && File.Exists(backup))
          {
            try
            {
              File.Move(backup, destination);
            }
            catch
            {
            }
          }
          Garribex.MilliKControls.WarningDialog.Show("Unable to update milliK Modbus library",
            "Update Error", Garribex.MilliKControls.WarningDialogButtons.OK,
            Garribex.MilliKControls.WarningDialogIcon.Error, Garribex.MilliK.Localisation.Instance.strings); ;
        }
      }
    }

    /// <summary>
    /// Gets the version number of the specified file, if it exists
    /// </summary>
    /// <param name="fileName">The file name</param>
    /// <returns>The version number</returns>
    private static Version GetVersion(string fileName)
    {
      if (!File.Exists(fileName))
        return null;

      return NativeFile.GetFileVersion(fileName);
    }

    private string updateFile;
    private string milliKFolder = "\\Program Files\\MilliK";
    private string externalFolder = "\\Hard Disk";
    /// <summary>
    /// Starts at 0.0, so UpdateVersion is non-null before any check; a check later stores whatever
    /// GetVersion returns, including null.
    /// </summary>
    private Version updateVersion = new Version(0, 0);
  }
}
