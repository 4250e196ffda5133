/*
 * Encrypts and decrypts strings with AES-128 in CBC mode with PKCS7 padding, using a passphrase
 * read from a machine-level environment variable. Both methods derive the same 16 bytes from it
 * and use them as both key and IV, so text decrypts only under the passphrase it was encrypted
 * with. Ciphertext travels as Base64, and AzureConfig.FromJSON calls DecryptData on each stored
 * password.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace LordeVan.Utilities.CloudUtils
{
    public static class EncryptionHelper
    {
  
        public static string DecryptData(string EncryptedText)
        {
            // If the variable is not set, passphrase is null and the GetBytes call below throws
            // ArgumentNullException.
            string passphrase = Environment.GetEnvironmentVariable("syradexDbConnectionKey", EnvironmentVariableTarget.Machine);

            RijndaelManaged RijndaelCipher = new RijndaelManaged();
            RijndaelCipher.Mode = CipherMode.CBC;
            RijndaelCipher.Padding = PaddingMode.PKCS7;
            RijndaelCipher.KeySize = 128;
            RijndaelCipher.BlockSize = 128;
            byte[] EncryptedData = Convert.FromBase64String(EncryptedText);
            byte[] Key = Encoding.UTF8.GetBytes(passphrase);

            // A 20-byte passphrase keeps its first 16 bytes, while a 10-byte one is followed by 6
            // zero bytes.
            byte[] KeyArray = new byte[16];
            int numOfBytes = Key.Length;
            if (numOfBytes > KeyArray.Length)
            {
                numOfBytes = KeyArray.Length;
            }
            Array.Copy(Key, KeyArray, numOfBytes);
                

            RijndaelCipher.Key = KeyArray;
            RijndaelCipher.IV = KeyArray;

            ICryptoTransform Decryptor = RijndaelCipher.CreateDecryptor();
            // Input that is not Base64 already fails above with FormatException, and a wrong key
            // usually fails the padding check here with CryptographicException.
            byte[] plainText = Decryptor.TransformFinalBlock(EncryptedData, 0, EncryptedData.Length);

            return Encoding.UTF8.GetString(plainText);
        }

        public static string EncryptData(string textData)
        {
            string passphrase = Environment.GetEnvironmentVariable("syradexDbConnectionKey", EnvironmentVariableTarget.Machine);
            
            RijndaelManaged RijndaelCipher = new RijndaelManaged();
            RijndaelCipher.Mode = CipherMode.CBC;
            RijndaelCipher.Padding = PaddingMode.PKCS7;
            RijndaelCipher.KeySize = 128;
            RijndaelCipher.BlockSize = 128;

            byte[] Key = Encoding.UTF8.GetBytes(passphrase);

            byte[] KeyArray = new byte[16];
            int numOfBytes = Key.Length;
            if (numOfBytes > KeyArray.Length)
            {
                numOfBytes = KeyArray.Length;
            }
            Array.Copy(Key, KeyArray, numOfBytes);

            RijndaelCipher.Key = KeyArray;
            RijndaelCipher.IV = KeyArray;

            ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor();
            byte[] plainText = Encoding.UTF8.GetBytes(textData);
            return Convert.ToBase64String(Encryptor.TransformFinalBlock(plainText, 0, plainText.Length));   
        }
    }

   
}
