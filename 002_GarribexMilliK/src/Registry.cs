/*
 * Static wrappers over the native registry functions in coredll.dll, reporting success as a bool
 * instead of throwing. A caller opens a subkey of HKEY_LOCAL_MACHINE to get a handle, reads or
 * writes values through it, and then closes it. Integers are stored as REG_DWORD. Strings are
 * stored as REG_MULTI_SZ, one ASCII byte per character with each followed by a NUL, and reading
 * removes the NULs again. On failure the out values are reset to 0 or "".
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Garribex.MilliK
{
    public static class Registry
    {
        #region Win32 interop

        /// <summary>
        /// Each import returns 0 on success, which the wrappers test for.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        private static extern uint RegOpenKeyEx(uint HKEY, string lpSubKey, Int32 ulOptions, uint samDesired, out uint phkResult);

        [DllImport("coredll.dll")]
        static extern Int32 RegCloseKey(uint hkey);

        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        private static extern uint RegQueryValueEx(
            UInt32 hKey,
            string lpValueName,
            Int32 lpReserved,
            ref Int32 lpType,    // dwType for data  
            [In, Out] byte[] lpData, // ref data    
            ref Int32 lpcbData   // size of data   
        );

        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        static extern UInt32 RegSetValueEx(
            UInt32 hKey,
            string lpValueName,
            Int32 lpReserved,
            Int32 lpType,    // dwType for data  
            [In, Out] byte[] lpData, // ref data    
            Int32 lpcbData   // size of data   
        );

        [DllImport("coredll.dll")]
        static extern Int32 RegFlushKey(uint hkey);

        #endregion

        #region Interface

        /// <summary>
        /// Requests full access. The handle must later be released with CloseRegistryKey.
        /// </summary>
        public static bool OpenLocalMachineRegistryKey(string subKey, out uint handle)
        {
            const uint HKEY_LOCAL_MACHINE = 0x80000002;
            const uint KEY_ALL_ACCESS = 0x000F003F;
            return (RegOpenKeyEx(HKEY_LOCAL_MACHINE, subKey, 0, KEY_ALL_ACCESS, out handle) == 0);
        }

        public static bool CloseRegistryKey(uint handle)
        {
            return (RegCloseKey(handle) == 0);
        }

        /// <summary>
        /// Uses a fixed 128-byte buffer and accepts only REG_DWORD. Any other type returns false
        /// with value 0.
        /// </summary>
        public static bool QueryRegistryValue(uint handle, string name, out int value)
        {
            const int REG_DWORD = 4;
            int arraySize = 128;

            // Reset the parameters in preperation for a call and attempt a read
            byte[] pData = new byte[arraySize];
            Int32 type = 0;
            // arraySize goes in as the buffer size and comes back as the number of bytes the call
            // reports.
            long lret = RegQueryValueEx(handle, name, 0, ref type, pData, ref arraySize);

            // if the Registry.read succeeded
            if (lret == 0)
            {
                switch (type)
                {
                    case REG_DWORD:
                        {
                            value = BitConverter.ToInt32(pData, 0);
                            return true;
                        }
                    default:
                        {
                            value = 0;
                            return false;
                        }
                }
            }
            else
            {
                value = 0;
                return false;
            }
        }

        /// <summary>
        /// Accepts a DWORD, turned into decimal text so that 42 becomes "42", or a REG_MULTI_SZ
        /// value. Any other type fails with "".
        /// </summary>
        public static bool QueryRegistryValue(uint handle, string name, out string value)
        {
            const int REG_DWORD = 4;
            const int REG_MULTI_SZ = 7;
            // Starts small and grows at most once, to the size reported by the first call.
            int arraySize = 64;

            // Reset the parameters in preperation for a call and attempt a read
            byte[] pData = new byte[arraySize];
            Int32 type = 0;
            UInt32 lret = RegQueryValueEx(handle, name, 0, ref type, pData, ref arraySize);
            if (lret != 0 && arraySize > pData.Length)
            {
                // The buffer was too small; arraySize now holds the required size.
                pData = new byte[arraySize];
                lret = RegQueryValueEx(handle, name, 0, ref type, pData, ref arraySize);
            }

            // if the Registry.read succeeded
            if (lret == 0)
            {
                System.Text.ASCIIEncoding encoding;

                switch (type)
                {
                    case REG_DWORD:
                        {
                            value = BitConverter.ToInt32(pData, 0).ToString();
                            break;
                        }
                    case REG_MULTI_SZ:
                        {
                            encoding = new ASCIIEncoding();
                            // Decodes only the reported byte count, not the whole buffer.
                            value = new string(encoding.GetChars(pData, 0, arraySize));
                            // Strips every NUL, so the separators vanish: bytes 'A',0,'B',0 give
                            // "AB". Several strings in one value are joined with nothing between
                            // them.
                            value = value.Replace("\0", "");
                            break;
                        }
                    default:
                        {
                            value = "";
                            return false;
                        }
                }

                return true;
            }
            else
            {
                value = "";
                return false;
            }
        }

        public static bool WriteRegistryValue(uint handle, string name, int value)
        {
            const int REG_DWORD = 4;
            byte[] pData = BitConverter.GetBytes(value);
            Int32 type = REG_DWORD;
            // sizeof(int) is 4, the size of a DWORD.
            Int32 arraySize = sizeof(int);
            return (RegSetValueEx(handle, name, 0, type, pData, arraySize) == 0);
        }

        public static bool WriteRegistryValue(uint handle, string name, string value)
        {
            const int REG_MULTI_SZ = 7;
            string translatedString = "";
            for (int i = 0; i < value.Length; ++i)
            {
                // Pads each character with a NUL: "AB" becomes "A\0B\0", which is 4 bytes after
                // encoding. ASCIIEncoding turns characters outside ASCII into '?'.
                translatedString += value[i] + "\0";
            }
            System.Text.ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] pData = encoding.GetBytes(translatedString);
            Int32 type = REG_MULTI_SZ;
            Int32 arraySize = pData.Length;
            return (RegSetValueEx(handle, name, 0, type, pData, arraySize) == 0);
        }

        /// <summary>
        /// Only calls RegFlushKey when the handle equals the HKEY_LOCAL_MACHINE constant. Any other
        /// handle returns true without flushing.
        /// </summary>
        public static bool FlushRegistryKey(uint handle)
        {
            const uint HKEY_LOCAL_MACHINE = 0x80000002;
            if (handle != HKEY_LOCAL_MACHINE)
            {
                return true;
            }

            int returnValue = RegFlushKey(handle);
            return (returnValue == 0);
        }

        public static bool FlushLocalMachineKey()
        {
            const uint HKEY_LOCAL_MACHINE = 0x80000002;
            return FlushRegistryKey(HKEY_LOCAL_MACHINE);
        }
        #endregion

    }
}
