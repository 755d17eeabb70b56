/*
 * Encrypts and decrypts strings with Rijndael, using a key and IV held on the instance, either to
 * and from base64 strings or to and from files. If no key is set, the first Encrypt or
 * EncryptToFile generates both values and keeps them, so every later call uses the same pair.
 * Decryption only works with the pair used for encryption, which is supplied through the
 * constructor or ReadSecrets. SaveSecrets writes the pair through CryptSecrets and needs both
 * values present, so it must follow construction with a key or a first encryption.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Pelneto.Core;
using Pelneto.FailureHandling;
using Pelneto.Log;

namespace Pelneto.Security
{
    public class RijndaelCrypt : ICrypt
    {
        /// <summary>
        /// Shared by all methods. It stays null until the constructor, a first encryption or
        /// ReadSecrets sets it.
        /// </summary>
        byte[]? _initVector;
        protected byte[]? GetInitVector()
        {
            return _initVector;
        }
        protected void SetInitVector(byte[]? value)
        {
            _initVector = value;
        }

        byte[]? _key;
        protected byte[]? GetKey()
        {
            return _key;
        }
        protected void SetKey(byte[]? value)
        {
            _key = value;
        }

        public RijndaelCrypt()
        {
        }

        public RijndaelCrypt(byte[]? key, byte[]? initVector)
        {
            SetKey(key);
            SetInitVector(initVector);
        }


        //za manipulaciju stringovima
        public string Encrypt(string originalString)
        {
            // Blank input returns an empty string without generating a key. Decrypt throws on that
            // same empty string rather than returning it.
            if (string.IsNullOrWhiteSpace(originalString))
            {
                return string.Empty;
            }
            using (RijndaelManaged myRijndael = new RijndaelManaged())
            {
                // Only the key is checked. When it is missing, both key and IV are regenerated and
                // stored, replacing any IV set alone.
                if (GetKey() == null)
                {
                    myRijndael.GenerateKey();
                    myRijndael.GenerateIV();
                    SetKey(myRijndael.Key);
                    SetInitVector(myRijndael.IV);
                }
                myRijndael.Key = GetKey();
                myRijndael.IV = GetInitVector();



                ICryptoTransform encryptor = myRijndael.CreateEncryptor(myRijndael.Key, myRijndael.IV);
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {

                            swEncrypt.Write(originalString);
                            // The writer is flushed into the crypto stream, and FlushFinalBlock
                            // adds the padded last block. Both must happen before the memory
                            // stream is read, or the output would be short.
                            swEncrypt.Flush();
                            csEncrypt.FlushFinalBlock();
                            // GetBuffer can be larger than the written data, so only the first
                            // Length bytes are encoded.
                            return Convert.ToBase64String(msEncrypt.GetBuffer(), 0, (int)msEncrypt.Length);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inverse of Encrypt. It needs the same key and IV, and the input must be base64 as
        /// Encrypt produced it.
        /// </summary>
        public string Decrypt(string cryptedString)
        {
            if (string.IsNullOrWhiteSpace(cryptedString))
            {
                throw new PelnetoCoreException("The string which needs to be decrypted can not be null.");
            }
            byte[] cryptedBytes = Convert.FromBase64String(cryptedString);
            // Create an RijndaelManaged object with the specified key and IV.
            using (RijndaelManaged myRijndael = new RijndaelManaged())
            {
                myRijndael.Key = GetKey();
                myRijndael.IV = GetInitVector(); ;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = myRijndael.CreateDecryptor(myRijndael.Key, myRijndael.IV);

                // Create the streams used for decryption.
                using (MemoryStream msDecrypt = new MemoryStream(cryptedBytes))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            // Read the decrypted bytes from the decrypting stream
                            // and place them in a string.
                            return srDecrypt.ReadToEnd();
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Unlike Encrypt, there is no blank-input shortcut. A generated key is explicitly 256
        /// bits.
        /// </summary>
        public void EncryptToFile(string originalString, string outFilename)
        {
            // Create a RijndaelManaged object with the specified key and IV.
            using (RijndaelManaged myRijndael = new RijndaelManaged())
            {
                if (GetKey() == null)
                {
                    myRijndael.KeySize = 256;
                    myRijndael.GenerateKey();
                    myRijndael.GenerateIV();
                    SetKey(myRijndael.Key);
                    SetInitVector(myRijndael.IV);
                }
                else
                {
                    // KeySize is set before Key because changing KeySize discards a key already
                    // held. A 16-byte stored key gives 128, a 32-byte key gives 256.
                    myRijndael.KeySize = GetKey()!.Length * 8;
                    myRijndael.Key = GetKey();
                    myRijndael.IV = GetInitVector();
                }

                // Create a encrytor to perform the stream transform.
                ICryptoTransform encryptor = myRijndael.CreateEncryptor(myRijndael.Key, myRijndael.IV);

                // Create the streams used for encryption.
                using (FileStream fileStream = new FileStream(outFilename, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    // OpenOrCreate keeps old content, so the file is truncated before the new
                    // ciphertext is written.
                    fileStream.SetLength(0);
                    using (CryptoStream csEncrypt = new CryptoStream(fileStream,
                        encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            // Disposing the writer closes the crypto stream, which writes the
                            // final padded block before the file closes.
                            swEncrypt.Write(originalString);
                        }

                    }
                }
            }
        }


        public string DecryptFromFile(string inFilename)
        {
            if (string.IsNullOrWhiteSpace(inFilename))
            {
                throw new PelnetoCoreException("The filename which needs to be decrypted can not be null.");
            }
            using (RijndaelManaged myRijndael = new RijndaelManaged())
            {
                // A key must already be loaded, and its byte length sets the key size as in
                // EncryptToFile.
                myRijndael.KeySize = GetKey()!.Length * 8;
                myRijndael.Key = GetKey();
                myRijndael.IV = GetInitVector(); ;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = myRijndael.CreateDecryptor(myRijndael.Key, myRijndael.IV);

                // Create the streams used for decryption.
                using (FileStream fileStream = new FileStream(inFilename, FileMode.Open, FileAccess.Read))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(fileStream,
                        decryptor, CryptoStreamMode.Read))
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
        /// Pairs with ReadSecrets. A file saved here restores the same key and IV, so earlier
        /// ciphertexts can be decrypted later.
        /// </summary>
        public void SaveSecrets(string outFilename)
        {
            CryptSecrets.Serialize(new CryptSecretsData(GetKey(), GetInitVector()), outFilename);
        }

        public void ReadSecrets(string inFilename)
        {
            var loaded = CryptSecrets.Deserialize(inFilename);
            SetKey(loaded.Key());
            SetInitVector(loaded.InitVector());
        }

    }
}
