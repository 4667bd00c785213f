using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace Renmevik.WebService.Client.Security
{
    /// <summary>
    /// Encoding of the media server upload protocol, shared by the client and the server: a
    /// message is AES-encrypted with the session's symmetric key (random IV first) and written in
    /// base 64. Without a key, one is made and sent as SymetricKey with the context request; the
    /// credentials are encrypted for the server with its RSA public key.
    /// </summary>
    public class SecurityEncodingFull
    {
        private readonly string m_publicRSAKey;
        private readonly byte[] m_symetricKey;

        public SecurityEncodingFull(string publicRSAKey, byte[] symetricKey)
        {
            m_publicRSAKey = publicRSAKey;
            if (symetricKey == null)
            {
                using (Aes aes = Aes.Create())
                {
                    symetricKey = aes.Key;
                }
            }
            m_symetricKey = symetricKey;
        }

        /// <summary>The symmetric key in base 64.</summary>
        public string SymetricKey
        {
            get { return Convert.ToBase64String(m_symetricKey); }
        }

        public string BuildCryptedCredentials(string account, string password)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(m_publicRSAKey);
                return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(account + "\n" + password), true));
            }
        }

        public string Encode(string text, bool compressed = false)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            if (compressed)
            {
                using (MemoryStream output = new MemoryStream())
                {
                    using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
                    {
                        zip.Write(data, 0, data.Length);
                    }
                    data = output.ToArray();
                }
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_symetricKey;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
                    byte[] message = new byte[aes.IV.Length + cipher.Length];
                    aes.IV.CopyTo(message, 0);
                    cipher.CopyTo(message, aes.IV.Length);
                    return Convert.ToBase64String(message);
                }
            }
        }

        public string Decode(string text, bool compressed = false)
        {
            byte[] message = Convert.FromBase64String(text);
            byte[] data;
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_symetricKey;
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(message, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    data = decryptor.TransformFinalBlock(message, iv.Length, message.Length - iv.Length);
                }
            }
            if (compressed)
            {
                using (GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
                using (MemoryStream output = new MemoryStream())
                {
                    zip.CopyTo(output);
                    data = output.ToArray();
                }
            }
            return Encoding.UTF8.GetString(data);
        }
    }
}
