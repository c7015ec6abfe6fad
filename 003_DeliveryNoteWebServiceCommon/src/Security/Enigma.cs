/*
 * Encrypts and decrypts strings with AES, using one fixed key and IV for every call and exchanging
 * ciphertext as Base64. The static Encrypt and Decrypt do the work, and the instance methods
 * forward to them to satisfy IEnigma. Any failure inside the crypto path is rethrown as
 * AuthenticationException.
 */
using System;
using System.IO;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;

namespace DeliveryNoteWebService.Common.Security
{
    /// <summary>
    /// Handling encryption and de-cryption of strings.
    /// </summary>
    public sealed class Enigma : IEnigma
    {
        /// <summary>
        /// Static and fixed, so the same plaintext always encrypts to the same Base64 output and
        /// values decrypt in any process.
        /// </summary>
        private static readonly byte[] Iv = Encoding.ASCII.GetBytes("IV_PLACEHOLDER__");
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_KEY_PLACEHOLDER_");

        /// <summary>Decrypts the specified value.</summary>
        /// <param name="value">The value.</param>
        /// <returns>Decrypted string.</returns>
        /// <exception cref="System.ArgumentNullException">Value is NULL</exception>
        public static string Decrypt(string value)
        {
            // Null or empty input is rejected before the try block, so this ArgumentNullException
            // is not wrapped; a null returned by Encrypt cannot be passed back here.
            if (String.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("Can not Decrypt. Value is NULL");
            }

            try
            {
                using (var provider = new AesCryptoServiceProvider { IV = Iv, Key = Key })
                {
                    var transform = provider.CreateDecryptor(provider.Key, provider.IV);
                    using (var cipherStream = new MemoryStream(Convert.FromBase64String(value)))
                    {
                        using (var crypt = new CryptoStream(cipherStream, transform, CryptoStreamMode.Read))
                        {
                            using (var reader = new StreamReader(crypt))
                            {
                                return reader.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Wraps errors such as invalid Base64 or a padding failure caused by a wrong key
                // or corrupted data.
                throw new AuthenticationException($"Can not Decrypt because of error: {e}");
            }
        }

        /// <summary>Encrypts the specified value.</summary>
        /// <param name="value">The value.</param>
        /// <returns>Encrypted string.</returns>
        public static string Encrypt(string value)
        {
            // Null, empty or whitespace-only input yields null rather than ciphertext.
            if (String.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            try
            {
                using (var provider = new AesCryptoServiceProvider { IV = Iv, Key = Key })
                {
                    ICryptoTransform transform = provider.CreateEncryptor(provider.Key, provider.IV);
                    using (var cipherStream = new MemoryStream())
                    {
                        using (var crypt = new CryptoStream(cipherStream, transform, CryptoStreamMode.Write))
                        {
                            using (var writer = new StreamWriter(crypt))
                            {
                                writer.Write(value);
                            }

                            // Runs after the writer is disposed, which closes the CryptoStream and
                            // writes the final padded block; reading the array earlier would lose
                            // it. ToArray still works on the closed MemoryStream.
                            return Convert.ToBase64String(cipherStream.ToArray());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new AuthenticationException($"Can not Decrypt because of error: {e}");
            }
        }

        public string DecryptString(string value)
        {
            return Enigma.Decrypt(value);
        }

        public string EncryptString(string value)
        {
            return Enigma.Encrypt(value);
        }
    }
}
