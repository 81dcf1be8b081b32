using System;
using System.Diagnostics;

namespace Garribex
{
    /// <summary>
    /// Reads the version resource of a program or library file.
    /// </summary>
    public static class NativeFile
    {
        /// <summary>
        /// The file version of the file, or null when the file is missing or has no version.
        /// </summary>
        public static Version GetFileVersion(string path)
        {
            try
            {
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(path);
                if (string.IsNullOrEmpty(info.FileVersion))
                {
                    return null;
                }
                return new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
