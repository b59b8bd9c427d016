/*
 * Provides AES helpers behind a lazily created single instance. Strings round-trip through CBC
 * mode with PKCS7 padding and Base64. Whole files are encrypted and decrypted in CBC mode with a
 * built-in key. A hand-built counter mode produces each keystream block by encrypting the counter
 * with single-block ECB. The counter mode comes in a byte-by-byte streaming form and an array
 * form. CreateReadableFileParallel cuts a stream into four block-aligned chunks, gives each chunk
 * the counter a single pass would have reached, and runs the array form on them in parallel, so
 * its output matches one streaming pass with the same key and IV.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace CaldaTec.Public
{
    public sealed class AesEncDec
    {
        #region Fields

        /// <summary>
        /// Holds the one instance handed out by GetInstance; the private constructor leaves that
        /// method as the only way to obtain one.
        /// </summary>
        private static AesEncDec _instance;

        #endregion Fields

        #region Constructors

        private AesEncDec()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call;
        /// the class has no instance fields, so all callers share identical behaviour.
        /// </summary>
        public static AesEncDec GetInstance()
        {
            if (_instance == null)
                _instance = new AesEncDec();

            return _instance;
        }

        public String EncryptString(string key, string inputString)
        {
            try
            {
                // The UTF-8 bytes of this 16-character string give exactly the 16 bytes AES needs
                // for one block; DecryptString builds the same bytes, so the two methods
                // round-trip.
                byte[] IV = Encoding.UTF8.GetBytes("0000000000000000");
                byte[] encrypted;
                using (Aes myAes = Aes.Create())
                {
                    // The key is the UTF-8 encoding of the text, so it must come out at 16, 24 or
                    // 32 bytes; any other length is rejected by the Key setter with a
                    // CryptographicException, which the catch below logs and turns into null.
                    myAes.Key = Encoding.UTF8.GetBytes(key);
                    myAes.IV = IV;
                    myAes.Mode = CipherMode.CBC;
                    myAes.Padding = PaddingMode.PKCS7;
                    // Create an encryptor to perform the stream transform.
                    ICryptoTransform encryptor = myAes.CreateEncryptor(myAes.Key, myAes.IV);

                    // Create the streams used for encryption.
                    using (MemoryStream msEncrypt = new MemoryStream())
                    {
                        using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        {
                            // StreamWriter encodes the text as UTF-8 by default, matching what the
                            // StreamReader in DecryptString reads back.
                            using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                            {
                                //Write all data to the stream.
                                swEncrypt.Write(inputString);
                            }
                            // This read comes only after the writer is disposed, because disposing
                            // it also disposes the CryptoStream, which writes the final
                            // PKCS7-padded block; reading inside the writer's using would miss
                            // that block. MemoryStream.ToArray still works on the closed stream.
                            encrypted = msEncrypt.ToArray();
                        }
                    }
                }
                // Example: a 5-character ASCII string encodes to 5 bytes, PKCS7 pads it to one
                // 16-byte block, and the Base64 text is 24 characters long.
                return Convert.ToBase64String(encrypted);
            }
            catch (CryptographicException ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                return null;
            }
        }

        public String DecryptString(string key, string inputString)
        {
            try
            {
                byte[] IV = Encoding.UTF8.GetBytes("0000000000000000");
                // A malformed Base64 input throws FormatException here; the CryptographicException
                // catch does not handle it, so it reaches the caller.
                byte[] encryptedText = Convert.FromBase64String(inputString);
                using (Aes myAes = Aes.Create())
                {
                    myAes.Key = Encoding.UTF8.GetBytes(key);
                    myAes.IV = IV;
                    myAes.Mode = CipherMode.CBC;
                    myAes.Padding = PaddingMode.PKCS7;
                    ICryptoTransform decryptor = myAes.CreateDecryptor(myAes.Key, myAes.IV);

                    // Create the streams used for decryption.
                    using (MemoryStream msDecrypt = new MemoryStream(encryptedText))
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            // A wrong key or damaged ciphertext usually shows up as a padding
                            // error while the last block is read, raised as CryptographicException
                            // and returned as null.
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
            catch (CryptographicException ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Encrypts srcFilename with CBC, PKCS7 and the built-in key. It creates an empty file at
        /// the requested destFilename and writes the ciphertext to that name with one random digit
        /// appended. It then rewrites destFilename through the ref parameter to the name that holds
        /// the ciphertext. DecryptFile builds its key and IV the same way, so it reverses this
        /// output.
        /// </summary>
        public bool EcryptFile(String srcFilename, ref String destFilename)
        {
            var keyToUse = "YOUR_AES_KEY_16B";
            byte[] keyIV = new byte[16];
            var returnValue = false;
            try
            {
                var rand = new Random();
                // rand.Next(10) yields 0 through 9, so a request for out.bin puts the ciphertext
                // in a file such as out.bin7.
                var randomDigit = rand.Next(10).ToString();
                var aes = Aes.Create();
                aes.Key = Encoding.UTF8.GetBytes(keyToUse);
                // A fresh 16-byte array, built the same way in DecryptFile so both sides use the
                // same IV.
                aes.IV = keyIV;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                var cryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                // FileMode.Create overwrites an existing digit-suffixed file. FileMode.CreateNew
                // on the plain name throws IOException if that file already exists, and this catch
                // does not handle IOException.
                using (Stream destination = new FileStream(destFilename + randomDigit, FileMode.Create))
                using (Stream file = new FileStream(destFilename, FileMode.CreateNew, FileAccess.Write, FileShare.None)) // Fily which is created as dummy
                using (var stream = new CryptoStream(destination, cryptor, CryptoStreamMode.Write))
                    using (var fs = new FileStream(srcFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        fs.CopyTo(stream);
                        returnValue = true;
                    }
                // The ciphertext is in the file with the digit appended; the caller is handed its name.
                destFilename += randomDigit;
                return returnValue;
            }
            catch (CryptographicException ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                return returnValue;
            }
        }

        /// <summary>
        /// Reverses EcryptFile: srcFilename is the ciphertext file and destFilename receives the
        /// plaintext. destFilename is opened with CreateNew, so an existing file there throws
        /// IOException before any decryption; the ref parameter is never reassigned.
        /// </summary>
        public bool DecryptFile(String srcFilename, ref String destFilename)
        {
            var KeyToUse = "YOUR_AES_KEY_16B";
            byte[] KeyIV = new byte[16];
            var returnValue = false;
            var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(KeyToUse);
            aes.IV = KeyIV;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            ICryptoTransform cryptor = aes.CreateDecryptor(aes.Key, aes.IV);
            // The last plaintext block is written to the destination only when the CryptoStream is
            // disposed at the end of this using, after the copy has finished.
            using (FileStream destination = new FileStream(destFilename, FileMode.CreateNew, FileAccess.Write, FileShare.None))
            using (CryptoStream stream = new CryptoStream(destination, cryptor, CryptoStreamMode.Write))
            {
                try
                {
                    using (FileStream fs = new FileStream(srcFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        fs.CopyTo(stream);
                        returnValue = true;
                    }
                }
                catch (CryptographicException ex)
                {
                    Logger.GetInstance().WriteExceptionLog(ex);
                    return false;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Applies AES counter mode from inputStream to outputStream; the same call encrypts and
        /// decrypts, since both are an XOR with the same keystream. Each 16-byte keystream block is
        /// the ECB encryption of the current counter, which starts at iv and rises by one per
        /// block. Both streams are closed when the input ends, so callers must not use them
        /// afterwards.
        /// </summary>
        public void AesCtrTransform(byte[] key, byte[] iv, Stream inputStream, Stream outputStream)
        {
            // ECB with no padding turns exactly one 16-byte block into one 16-byte block per
            // TransformBlock call, which is the step counter mode is built on.
            SymmetricAlgorithm aes = new AesManaged { Mode = CipherMode.ECB, Padding = PaddingMode.None };

            // BlockSize is in bits, so AES gives 128 / 8 = 16 bytes, the required iv length.
            int blockSize = aes.BlockSize / 8;

            if (iv.Length != blockSize)
            {
                throw new ArgumentException(string.Format("Salt/Iv size should be same as block size. actual: {0}, expected: {1})", iv.Length, blockSize));

            }

            // Works on a copy, so incrementing the counter never changes the caller's iv array.
            var counter = (byte[])iv.Clone();

            Queue<byte> xorMask = new Queue<byte>();

            // ECB does not use the IV passed here; iv only serves as the starting counter.
            ICryptoTransform counterEncryptor = aes.CreateEncryptor(key, iv);

            int b;
            while ((b = inputStream.ReadByte()) != -1)
            {
                // A new keystream block is made only when the previous 16 mask bytes are used up,
                // so input byte 17 is the first to use the second block.
                if (xorMask.Count == 0)
                {
                    var counterModeBlock = new byte[blockSize];

                    counterEncryptor.TransformBlock(counter, 0, counter.Length, counterModeBlock, 0);

                    // Increments the counter as a 16-byte big-endian number: the last byte goes
                    // up, and only when it wraps from 255 to 0 does the carry move to the byte
                    // before it, so ...00 FF becomes ...01 00.
                    for (var i = counter.Length - 1; i >= 0; i--)
                    {
                        if (++counter[i] != 0)
                        {
                            break;
                        }
                    }

                    foreach (var maskByte in counterModeBlock)
                    {
                        xorMask.Enqueue(maskByte);
                    }
                }

                var mask = xorMask.Dequeue();
                // Input of any length works; a final partial block just leaves unused mask bytes
                // in the queue.
                outputStream.WriteByte((byte)(b ^ mask));
            }
            outputStream.Close();
            inputStream.Close();
        }

        /// <summary>
        /// Array form of AesCtrTransform: returns a new array of the same length, XORed with the
        /// keystream that starts at iv, and leaves chunkBytes unchanged. An empty chunk returns an
        /// empty array without computing any keystream block.
        /// </summary>
        public byte[] AesCtrTransformChunk(byte[] chunkBytes, byte[] key, byte[] iv)
        {
            SymmetricAlgorithm aes = new AesManaged { Mode = CipherMode.ECB, Padding = PaddingMode.None };

            int blockSize = aes.BlockSize / 8;

            if (iv.Length != blockSize)
            {
                throw new ArgumentException(string.Format("Salt size should be same as block size. actual: {0}, expected: {1})", iv.Length, blockSize));
            }

            var counter = (byte[])iv.Clone();
            Queue<byte> xorMask = new Queue<byte>();
            ICryptoTransform counterEncryptor = aes.CreateEncryptor(key, iv);
            byte[] transformedChunk = new byte[chunkBytes.Length];
            for (int i = 0; i < chunkBytes.Length; i++)
            {
                if (xorMask.Count == 0)
                {
                    var counterModeBlock = new byte[blockSize];

                    counterEncryptor.TransformBlock(counter, 0, counter.Length, counterModeBlock, 0);

                    for (var j = counter.Length - 1; j >= 0; j--)
                    {
                        if (++counter[j] != 0)
                            break;
                    }

                    foreach (var maskByte in counterModeBlock)
                    {
                        xorMask.Enqueue(maskByte);
                    }
                }
                var mask = xorMask.Dequeue();
                transformedChunk[i] = (byte)(chunkBytes[i] ^ mask);
            }
            return transformedChunk;
        }

        /// <summary>
        /// Runs counter mode over the whole input with the built-in key and IV by cutting it into
        /// four pieces and transforming them at once. The pieces are then written back in their
        /// original order and both streams are closed. The input must report its Length, and all of
        /// it is held in memory.
        /// </summary>
        public void CreateReadableFileParallel(Stream inputStream, Stream outputStream)
        {
            var KeyToUse = Encoding.UTF8.GetBytes("YOUR_AES_KEY_16B");
            var KeyIV = Encoding.UTF8.GetBytes("0000000000000000");
            int NoOfChunks = 4;
            // Whole 16-byte blocks, so that each chunk starts on a counter boundary.
            long ChunkSize = inputStream.Length / NoOfChunks / 16 * 16;
            // Example: a 100-byte input gives 100 / 4 = 25, rounded down to a multiple of 16 as
            // 16, so the first three chunks hold 16 bytes each.
            byte[] chunk1 = new byte[ChunkSize];
            byte[] chunk2 = new byte[ChunkSize];
            byte[] chunk3 = new byte[ChunkSize];
            // The last chunk takes the remainder, 100 - 48 = 52 bytes in that example. Below 64
            // bytes ChunkSize is 0, the first three chunks are empty, and the last holds
            // everything, starting from the unchanged IV.
            byte[] chunk4 = new byte[inputStream.Length - (NoOfChunks - 1) * ChunkSize];

            byte[][] Chunks = new byte[][]
            {
                chunk1, chunk2, chunk3, chunk4
            };
            byte[][] decryptedChuncks = new byte[NoOfChunks][];
            for (int i = 0; i < NoOfChunks; i++)
            {
                // Chunks are read back to back, so each chunk's index matches its position in the
                // stream.
                inputStream.Read(Chunks[i], 0, Chunks[i].Length);
            }

            Parallel.For(0, NoOfChunks, delegate (int index)
            {
                // The chunk's counter is the IV plus the number of blocks before it.
                var chunkIV = (byte[])KeyIV.Clone();
                // Number of 16-byte blocks before this chunk; with ChunkSize 16, chunk 2 starts 2
                // blocks in.
                var carry = (ulong)(index * ChunkSize / 16);
                // Adds that block count to the IV as a big-endian number, starting at the last
                // byte: each step adds the IV byte, keeps the low 8 bits and shifts the rest on to
                // the byte before. Example: a last byte FF plus 2 gives 0x101, so that byte
                // becomes 01 and 1 carries forward. This is the counter AesCtrTransform would hold
                // at that point.
                for (var j = chunkIV.Length - 1; j >= 0 && carry != 0; j--, carry >>= 8)
                {
                    carry += chunkIV[j];
                    chunkIV[j] = (byte)carry;
                }
                // Each task reads only its own chunk and writes only its own slot of
                // decryptedChuncks, so the tasks share no writable state.
                decryptedChuncks[index] = AesCtrTransformChunk(Chunks[index], KeyToUse, chunkIV);
            });

            // Parallel.For returns only after all four tasks finish, so every slot is filled
            // before writing starts.
            for (int i = 0; i < NoOfChunks; i++)
            {
                outputStream.Write(decryptedChuncks[i], 0, decryptedChuncks[i].Length);
            }
            outputStream.Close();
            inputStream.Close();
        }
        #endregion Methods
    }
}
