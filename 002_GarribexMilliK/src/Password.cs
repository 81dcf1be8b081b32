using System;
using System.Text;
using System.IO;

namespace Garribex.MilliK
{
    public class Password
    {
        #region Singleton pattern...

        static Password()
        {
            instance = new Password();
        }

        private static Password instance;

        public static Password Instance
        {
            get { return instance; }
        }
        
        #endregion

        private string userPassword = "1234";
        private string calibrationPassword = "5678";
        private readonly string masterPasword = "MASTER_PASSWORD_HERE";
        private string xteaKey = "XTEA_KEY_HERE";

        private Password()
        {
            if (!File.Exists(DeviceDetails.PasswordPath))
            {
                try
                {
                    WritePasswords();
                }
                catch
                {
                }
            }
            else
            {
                try
                {
                    ReadPasswords();
                }
                catch
                {
                }
            }
        }

        public bool IsValidUserPassword(string password)
        {
            if (password == userPassword)
                return true;

            if (password == masterPasword)
                return true;

            return false;
        }

        public bool IsValidCalibrationPassword(string password)
        {
            if (password == calibrationPassword)
                return true;

            if (password == masterPasword)
                return true;

            return false;
        }

        public bool IsValidMasterPassword(string password)
        {
            return (password == masterPasword);
        }

        public bool ChangeUserPassword(string oldPassword, string newPassword)
        {   
            if (! IsValidUserPassword(oldPassword))
                return false;

            if (newPassword == null)
                throw new ArgumentNullException("The new password cannot be null.");

            if (newPassword.Length < 4 || newPassword.Length > 16)
                throw new ArithmeticException("The new password must be between four and sixteen characters in length.");

            string storedPassword = userPassword;

            // Set the password in the field...
            userPassword = newPassword;

            try
            {
                WritePasswords();
            }
            catch
            {
                // something went wrong
                // reset field
                userPassword = storedPassword;

                return false;
            }
            
            // everything has worked fine.
            return true;
        }

        public bool ChangeCalibrationPassword(string oldPassword, string newPassword)
        {
            if (!IsValidCalibrationPassword(oldPassword))
                return false;

            if (newPassword == null)
                throw new ArgumentNullException("The new password cannot be null.");

            if (newPassword.Length < 4 || newPassword.Length > 16)
                throw new ArithmeticException("The new password must be between four and sixteen characters in length.");

            string storedPassword = calibrationPassword;

            // Set the password in the field...
            calibrationPassword = newPassword;

            try
            {
                WritePasswords();
            }
            catch
            {
                // something went wrong
                // reset field
                calibrationPassword = storedPassword;

                return false;
            }

            // everything has worked fine.
            return true;
        }

        private void WritePasswords()
        {
            using (FileStream fs = new FileStream(DeviceDetails.PasswordPath, FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    // A ciphertext char can be a carriage return or a line feed, which would split
                    // its line: they are kept as \u010D and \u010A, chars a ciphertext never holds.
                    sw.WriteLine(Encrypt(userPassword, xteaKey).Replace('\r', '\u010D').Replace('\n', '\u010A'));
                    sw.WriteLine(Encrypt(calibrationPassword, xteaKey).Replace('\r', '\u010D').Replace('\n', '\u010A'));
                }
            }
        }

        private void ReadPasswords()
        {
            using (FileStream fs = new FileStream(DeviceDetails.PasswordPath, FileMode.Open))
            {
                using (StreamReader sr = new StreamReader(fs))
                {
                    string readUserPassword = Decrypt(sr.ReadLine().Replace('\u010D', '\r').Replace('\u010A', '\n'), xteaKey);
                    string readCalibrationPassword = Decrypt(sr.ReadLine().Replace('\u010D', '\r').Replace('\u010A', '\n'), xteaKey);

                    userPassword = readUserPassword;
                    calibrationPassword = readCalibrationPassword;
                }
            }
        }

        #region XTEA Algorithm

        /// <summary>
        /// This method performs an XTEA encrypt operation on the supplied data
        /// string, using the supplied key...
        /// </summary>
        /// <param name="data">The data to be encrypted.</param>
        /// <param name="key">The key used to perform the encryption.</param>
        /// <returns>The encrypted data string.</returns>
        /// <exception cref="ArgumentNullException">Thrown if the data string is set to null.</exception>
        /// <exception cref="ArgumentException">Thrown if the data string is empty.</exception>
        /// <exception cref="ArgumentException">Thrown if the key is not between 1 and 16 characters long.</exception>
        private string Encrypt(string data, string key)
        {
            if (data == null)
                throw new ArgumentNullException("The data string to be encrypted cannot be null.");

            if (data.Length == 0)
                throw new ArgumentException("The data string to be encrypted cannot be empty.");

            uint[] realKey = FormatKey(key);

            // If the length of the data string is odd, we need to add a padding character.
            if (data.Length % 2 != 0)
                data = data + '\0';

            byte[] asciiData = Encoding.ASCII.GetBytes(data);

            StringBuilder sb = new StringBuilder();
            uint[] buffer = new uint[2];

            for (int index = 0; index < asciiData.Length; index += 2)
            {
                // Store two bytes of the data...
                buffer[0] = asciiData[index];
                buffer[1] = asciiData[index+1];

                // Encrypt the buffer...
                Encrypt(buffer, realKey);

                // Append the encrypted data to the output...
                sb.Append(ConvertUIntToString(buffer[0]));
                sb.Append(ConvertUIntToString(buffer[1]));
            }

            return sb.ToString();
        }

        /// <summary>
        /// This method performs an XTEA decrypt operation on the supplied data
        /// string, using the supplied key...
        /// </summary>
        /// <param name="data">The data to be decrypted.</param>
        /// <param name="key">The key used to perform the decryption.</param>
        /// <returns>The decrypted data string.</returns>
        /// <exception cref="ArgumentNullException">Thrown if the data string is set to null.</exception>
        /// <exception cref="ArgumentException">Thrown if the key is not between 1 and 16 characters long.</exception>
        private string Decrypt(string data, string key)
        {
            if (data == null)
                throw new ArgumentNullException("The data string to be encrypted cannot be null.");

            uint[] realKey = FormatKey(key);

            int pointer = 0;

            uint[] buffer = new uint[2];
            byte[] hexDataBuffer = new byte[(data.Length / 8) * 2];

            for (int index = 0; index < data.Length; index += 8)
            {
                buffer[0] = ConvertStringToUInt(data.Substring(index, 4));
                buffer[1] = ConvertStringToUInt(data.Substring(index + 4, 4));

                Decrypt(buffer, realKey);

                hexDataBuffer[pointer++] = (byte)buffer[0];
                hexDataBuffer[pointer++] = (byte)buffer[1];
            }

            string output = Encoding.ASCII.GetString(hexDataBuffer, 0, hexDataBuffer.Length);

            if (output[output.Length - 1] == (char)0)
                output = output.Substring(0, output.Length - 1);

            return output;
        }

        /// <summary>
        /// This method takes a string key of between one and 16 characters long as its input
        /// and converts it to an array of four uints for use in the encrypt and decrypt methods.
        /// </summary>
        /// <param name="key">The string key to be formatted.</param>
        /// <returns>The output key string, as an array of four uints.</returns>
        /// <exception cref="ArgumentException">Thrown if the key is not between 1 and 16 characters long.</exception>
        private uint[] FormatKey(string key)
        {
            if (key.Length < 1 || key.Length > 16)
                throw new ArgumentException("The key must be between one and four characters in length.");

            // Pad the key to sixteen characters.
            key = key.PadRight(16, ' ');

            uint[] formattedKey = new uint[4];

            int pointer = 0;

            for(int index = 0; index < key.Length; index += 4)
                formattedKey[pointer++] = ConvertStringToUInt(key.Substring(index, 4));

            return formattedKey;
        }

        private uint ConvertStringToUInt(string input)
        {
            uint buffer = input[0];
            buffer += (uint)input[1] << 8;
            buffer += (uint)input[2] << 16;
            buffer += (uint)input[3] << 24;

            return buffer;
        }

        private string ConvertUIntToString(uint input)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append((char)((input & 0x000000ff) >> 0));
            sb.Append((char)((input & 0x0000ff00) >> 8));
            sb.Append((char)((input & 0x00ff0000) >> 16));
            sb.Append((char)((input & 0xff000000) >> 24));

            return sb.ToString();
        }

        /// <summary>
        /// This method perform the main encryption operation on the buffer. 
        /// Source: http://en.wikipedia.org/wiki/XTEA
        /// </summary>
        /// <param name="data">The 64 bit (2 word) buffer to be encrypted.</param>
        /// <param name="key">The 128 bit (4 word) key to be used in the encryption.</param>
        private void Encrypt(uint[] data, uint[] key)
        {
            uint v0 = data[0], v1 = data[1];
            uint sum = 0, delta = 0x9E3779B9;
            uint n = 32;//Standard number of rounds

            while (n-- > 0)
            {
                v0 += (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + key[sum & 3]);
                sum += delta;
                v1 += (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + key[(sum >> 11) & 3]);
            }

            data[0] = v0; 
            data[1] = v1;
        }

        /// <summary>
        /// This method perform the main decryption operation on the buffer. 
        /// Source: http://en.wikipedia.org/wiki/XTEA
        /// </summary>
        /// <param name="data">The 64 bit (2 word) buffer to be decrypted.</param>
        /// <param name="key">The 128 bit (4 word) key to be used in the decryption.</param>
        private void Decrypt(uint[] data, uint[] key)
        {
            uint v0 = data[0], v1 = data[1];
            uint delta = 0x9e3779b9;
            uint sum = 0xC6EF3720;
            uint n = 32;
            
            while (n-- > 0)
            {
                v1 -= (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + key[(sum >> 11) & 3]);
                sum -= delta;
                v0 -= (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + key[sum & 3]);
            }

            data[0] = v0; 
            data[1] = v1;
        } 

        #endregion
    }
}
