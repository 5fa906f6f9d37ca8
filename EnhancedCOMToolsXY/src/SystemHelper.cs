/*
 * Provides system queries and AES string encryption. Is32System relies on a WMI query for the
 * processor address width. EncryptByAES and DecryptByAES are inverse operations: both normalize
 * the key to 32 characters through GetAesKey and use the same constant IV. Ciphertext is passed
 * around as uppercase hex produced by ByteArrayToHexString and read back by HexStringToByteArray.
 */
using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace EnhancedCOMToolsXY
{
    public class SystemHelper : ISystemHelper
    {
        /// <summary>
        /// The same IV serves every call, so encrypting the same input with the same key always
        /// gives the same hex output.
        /// </summary>
        private const string IV = "0000000000000000";
        public bool Is32System()
        {
            // Only the exact string "32" counts as 32-bit, so an empty result from a query that
            // finds no processor returns false.
            if (Distinguish64or32System() == "32")
            {
                return true;
            }
            return false;
        }
        public string Distinguish64or32System()
        {
            try
            {
                String addressWidth = String.Empty;
                ConnectionOptions conn = new ConnectionOptions();
                ManagementScope ms = new ManagementScope(@"//localhost", conn);
                ObjectQuery query = new ObjectQuery("select AddressWidth from Win32_Processor");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(ms, query);
                ManagementObjectCollection collection = searcher.Get();
                // Each processor row overwrites the value, so on a machine with several processors
                // the last one reported wins.
                foreach (ManagementObject mo in collection)
                {
                    addressWidth = mo["AddressWidth"].ToString();
                }
                return addressWidth;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                // Any WMI failure is written to the console and reported as "64".
                return "64";
            }
        }
        public string GetIEVersion()
        {
            Microsoft.Win32.RegistryKey key;
            key = Microsoft.Win32.Registry.LocalMachine;
            key = key.OpenSubKey(@"software\Microsoft\Internet Explorer");
            var version = (string)key.GetValue("Version");
            key.Close();
            return version;
        }

        /// <summary>
        /// Normalizes the key to exactly 32 characters. Short keys are padded on the right with
        /// '0', for example "abc" becomes "abc" followed by 29 zeros, and long keys are truncated
        /// to their first 32 characters. A null key throws.
        /// </summary>
        public string GetAesKey(string key)
        {
            if (key.Length < 32)
            {
                key = key.PadRight(32, '0');
            }
            else if (key.Length > 32)
            {
                key = key.Substring(0, 32);
            }

            return key;
        }
        public string EncryptByAES( string input, string key)
        {
            key = GetAesKey(key);
            // 32 characters give a 32-byte, 256-bit key only when every character is a single byte
            // in UTF-8.
            byte[] keyArray = Encoding.UTF8.GetBytes(key.Substring(0, 32));
            using (var aesAlg = new AesCryptoServiceProvider())
            {
                aesAlg.Key = keyArray;
                aesAlg.IV = Encoding.UTF8.GetBytes(IV.Substring(0, 16));

                var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (var msEncrypt = new MemoryStream())
                {
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        // The writer has to be disposed before ToArray, because disposal flushes
                        // the text and lets the CryptoStream write the final padded block.
                        using (var swEncrypt = new System.IO.StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(input);
                        }
                        
                        var encrypted = msEncrypt.ToArray();

                        return ByteArrayToHexString(encrypted);
                    }
                }
            }
            
        }

        /// <summary>
        /// Reverses EncryptByAES. It needs the same key text and hex input produced by
        /// ByteArrayToHexString, and reads the plaintext back with StreamReader's default UTF-8
        /// decoding.
        /// </summary>
        public string DecryptByAES(string input, string key)
        {
            var encrypted = HexStringToByteArray(input);
            key = GetAesKey(key);
            byte[] keyArray = Encoding.UTF8.GetBytes(key.Substring(0, 32));
            using (var aesAlg = new AesCryptoServiceProvider())
            {
                aesAlg.Key = keyArray;
                aesAlg.IV = Encoding.UTF8.GetBytes(IV.Substring(0, 16));

                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
                using (MemoryStream msDecrypt = new MemoryStream(encrypted))
                { 
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            return srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Strips spaces, then turns each pair of hex digits into one byte, for example "0A FF"
        /// becomes {10, 255}. The input must hold an even number of hex digits.
        /// </summary>
        public byte[] HexStringToByteArray(string s)
        {
            s = s.Replace(" ", "");
            byte[] buffer = new byte[s.Length / 2];
            for (int i = 0; i < s.Length; i += 2)
                buffer[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);
            return buffer;
        }
        public string ByteArrayToHexString(byte[] data)
        {
            StringBuilder sb = new StringBuilder(data.Length * 3);
            foreach (byte b in data)
            {
                // Convert.ToString(b, 16) gives one digit for values under 16, so PadLeft keeps
                // two digits per byte; for example, 10 becomes "a", then "0a", then "0A" after
                // ToUpper.
                sb.Append(Convert.ToString(b, 16).PadLeft(2, '0'));
            }
            return sb.ToString().ToUpper();
        }
    }
}
