/*
 * Wraps .NET AES with PKCS7 padding to encrypt and decrypt byte arrays and files. Each instance
 * constructor fixes the key, IV and cipher mode once. Every instance Encrypt and Decrypt overload
 * funnels into the single-array core method, and that method builds a fresh Aes object through
 * CreateAesInstance, so no cipher state is kept between calls. Slice overloads copy the requested
 * range into a new array first. Output-buffer overloads then copy the result into the caller's
 * array and return the byte count. The static helpers either build a key-only (ECB) instance,
 * derive a CBC key and IV from a fixed string to rewrite a file in place through a ".tmp" file, or
 * stream ECB data from one path to another.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZennoZa.Utils
{
    public class AESUtil
    {
        private const string ALGORITHM = "AES";
        /// <summary>
        /// These four fields are set by a constructor and read by CreateAesInstance on every call;
        /// no method changes them afterwards.
        /// </summary>
        private CipherMode _mode;
        private PaddingMode _padding;
        private byte[] _key;
        private byte[] _iv;

        // 构造函数
        public AESUtil(byte[] key)
        {
            // Only null or empty keys are rejected here; a length AES does not accept (anything
            // other than 16, 24 or 32 bytes) fails later, when CreateAesInstance assigns aes.Key.
            if (key == null || key.Length == 0)
                throw new ArgumentNullException(nameof(key));

            // The caller's array is kept by reference, so changing its contents later changes the
            // key used by later calls.
            _key = key;
            _iv = null;
            // With no IV, ECB mode is chosen, so CreateAesInstance never has to set aes.IV.
            _mode = CipherMode.ECB;
            _padding = PaddingMode.PKCS7;
        }

        // 带初始化向量的构造函数
        public AESUtil(byte[] key, byte[] iv)
        {
            if (key == null || key.Length == 0)
                throw new ArgumentNullException(nameof(key));
            if (iv == null || iv.Length == 0)
                throw new ArgumentNullException(nameof(iv));

            _key = key;
            _iv = iv;
            // Passing an IV selects CBC, and the same IV is reused for every Encrypt and Decrypt
            // call on this instance.
            _mode = CipherMode.CBC;
            _padding = PaddingMode.PKCS7;
        }

        // 带偏移量的构造函数
        public AESUtil(byte[] key, int keyOff, int keyLen, byte[] iv, int ivOff)
        {
            // Range check on the key slice: for a 40-byte key array, keyOff 8 with keyLen 32
            // passes (8+32=40), while keyLen 33 throws.
            if (key == null || keyOff < 0 || keyLen <= 0 || keyOff + keyLen > key.Length)
                throw new ArgumentException("Invalid key parameters");

            // Unlike the other constructors, this one copies the key, so later changes to the
            // caller's array have no effect.
            _key = new byte[keyLen];
            Array.Copy(key, keyOff, _key, 0, keyLen);

            // A non-null IV with a non-negative offset selects CBC; any other combination falls
            // back to ECB, as in the key-only constructor.
            if (iv != null && ivOff >= 0)
            {
                // The IV buffer is always 16 bytes, the AES block size. If fewer bytes remain
                // after ivOff, the tail stays zero: for a 20-byte iv with ivOff 10, 6 bytes are
                // copied and the last 10 are 0. If ivOff is past the end, the negative length
                // makes Array.Copy throw.
                _iv = new byte[16];
                Array.Copy(iv, ivOff, _iv, 0, Math.Min(16, iv.Length - ivOff));
                _mode = CipherMode.CBC;
            }
            else
            {
                _iv = null;
                _mode = CipherMode.ECB;
            }
            _padding = PaddingMode.PKCS7;
        }

        // 核心加密方法
        public byte[] Encrypt(byte[] input)
        {
            // An empty array is accepted; with PKCS7, zero input bytes encrypt to one 16-byte
            // padding block.
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            using (Aes aes = CreateAesInstance())
            {
                ICryptoTransform encryptor = aes.CreateEncryptor();

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        csEncrypt.Write(input, 0, input.Length);
                        // FlushFinalBlock writes the padded last block, so the output is the input
                        // length rounded up to the next multiple of 16 (20 bytes give 32, 32 bytes
                        // give 48). ToArray still works on the MemoryStream after the CryptoStream
                        // has closed it.
                        csEncrypt.FlushFinalBlock();
                    }

                    return msEncrypt.ToArray();
                }
            }
        }

        // 带偏移量和长度的加密方法
        public byte[] Encrypt(byte[] input, int offset, int count)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));
            // count must be positive, so an empty slice throws here, even though Encrypt(byte[])
            // accepts an empty array.
            if (offset < 0 || count <= 0 || offset + count > input.Length)
                throw new ArgumentException("Invalid input parameters");

            byte[] tempInput = new byte[count];
            Array.Copy(input, offset, tempInput, 0, count);
            return Encrypt(tempInput);
        }

        // 带输出数组的加密方法
        public int Encrypt(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
        {
            if (input == null || output == null)
                throw new ArgumentNullException();
            if (inputOffset < 0 || inputCount <= 0 || inputOffset + inputCount > input.Length)
                throw new ArgumentException("Invalid input parameters");
            // outputOffset only has to fall inside output here; whether the ciphertext actually
            // fits is checked after encrypting.
            if (outputOffset < 0 || outputOffset >= output.Length)
                throw new ArgumentException("Invalid output parameters");

            byte[] encrypted = Encrypt(input, inputOffset, inputCount);
            // The whole ciphertext is produced before this check, and output is untouched if it
            // throws. Example: output length 40, offset 10, and 20 input bytes give 32 bytes;
            // 10+32=42 > 40 throws.
            if (outputOffset + encrypted.Length > output.Length)
                throw new ArgumentException("Output buffer is too small");

            Array.Copy(encrypted, 0, output, outputOffset, encrypted.Length);
            return encrypted.Length;
        }

        // 核心解密方法
        public byte[] Decrypt(byte[] input)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            using (Aes aes = CreateAesInstance())
            {
                // The decryptor takes its key, mode and IV from this instance's fields, so it
                // reverses Encrypt only on an instance built with the same arguments.
                ICryptoTransform decryptor = aes.CreateDecryptor();

                using (MemoryStream msDecrypt = new MemoryStream(input))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (MemoryStream resultStream = new MemoryStream())
                        {
                            byte[] buffer = new byte[4096];
                            int bytesRead;

                            // Reads in 4096-byte chunks until Read returns 0. Input whose length
                            // is not a multiple of 16, or whose last block lacks valid PKCS7
                            // padding, makes a Read throw. Removing the padding makes the result 1
                            // to 16 bytes shorter than the input.
                            while ((bytesRead = csDecrypt.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                resultStream.Write(buffer, 0, bytesRead);
                            }

                            return resultStream.ToArray();
                        }
                    }
                }
            }
        }

        // 带偏移量和长度的解密方法
        public byte[] Decrypt(byte[] input, int offset, int count)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));
            if (offset < 0 || count <= 0 || offset + count > input.Length)
                throw new ArgumentException("Invalid input parameters");

            byte[] tempInput = new byte[count];
            Array.Copy(input, offset, tempInput, 0, count);
            return Decrypt(tempInput);
        }

        // 带输出数组的解密方法
        public int Decrypt(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
        {
            if (input == null || output == null)
                throw new ArgumentNullException();
            if (inputOffset < 0 || inputCount <= 0 || inputOffset + inputCount > input.Length)
                throw new ArgumentException("Invalid input parameters");
            if (outputOffset < 0 || outputOffset >= output.Length)
                throw new ArgumentException("Invalid output parameters");

            // Same flow as the encrypting overload: decrypt the slice fully, check that it fits,
            // then copy it.
            byte[] decrypted = Decrypt(input, inputOffset, inputCount);
            if (outputOffset + decrypted.Length > output.Length)
                throw new ArgumentException("Output buffer is too small");

            Array.Copy(decrypted, 0, output, outputOffset, decrypted.Length);
            return decrypted.Length;
        }

        // 获取解密后的明文长度
        public int GetPlainLen(int encryptedLength)
        {
            // Returns the argument unchanged. Because Decrypt strips 1 to 16 padding bytes, the
            // real plaintext is shorter: a 32-byte ciphertext reports 32 here.
            return encryptedLength;
        }

        // 文件操作相关方法
        public static bool EncryptFile(string filePath)
        {
            // Every failure, including missing permissions or a crypto error, is caught and logged
            // through LogHelper, and the method returns false instead of throwing.
            try
            {
                // 使用与LogForm相同的密钥
                string key = "YOUR_FILE_KEY";

                if (!System.IO.File.Exists(filePath))
                {
                    LogHelper.WriteLog("待加密文件不存在: " + filePath);
                    return false;
                }

                // 生成密钥和IV（与LogForm中保持一致）
                byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key.PadRight(32, '0').Substring(0, 32));
                // The key is the fixed string right-padded with '0' to at least 32 characters and
                // cut to 32; the IV is built the same way at 16 characters, so the IV bytes equal
                // the first half of the key bytes. A 10-character ASCII string becomes itself plus
                // 22 '0's for the key and plus 6 for the IV.
                byte[] ivBytes = System.Text.Encoding.UTF8.GetBytes(key.PadRight(16, '0').Substring(0, 16));
                
                // 创建临时文件
                string tempFilePath = filePath + ".tmp";
                
                // 读取原始文件
                byte[] inputBytes = System.IO.File.ReadAllBytes(filePath);
                
                // 创建AES加密器（使用CBC模式，与LogForm保持一致）
                using (System.Security.Cryptography.Aes aesAlg = System.Security.Cryptography.Aes.Create())
                {
                    // These four settings must match DecryptFile exactly for a file to round-trip.
                    aesAlg.Key = keyBytes;
                    aesAlg.IV = ivBytes;
                    aesAlg.Mode = System.Security.Cryptography.CipherMode.CBC;
                    aesAlg.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

                    System.Security.Cryptography.ICryptoTransform encrypt = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
                    
                    // FileMode.Create overwrites any ".tmp" file left over from an earlier run.
                    using (System.IO.FileStream fsOut = new System.IO.FileStream(tempFilePath, System.IO.FileMode.Create))
                    using (System.Security.Cryptography.CryptoStream csOut = new System.Security.Cryptography.CryptoStream(fsOut, encrypt, System.Security.Cryptography.CryptoStreamMode.Write))
                    {
                        // 直接将所有字节写入加密流
                        csOut.Write(inputBytes, 0, inputBytes.Length);
                        // Flushing writes the padded final block, and leaving the using blocks
                        // closes the temp file before it is moved.
                        csOut.FlushFinalBlock();
                    }
                }
                
                // 替换原文件
                System.IO.File.Delete(filePath);
                // Between Delete and Move, the data exists only in the ".tmp" file. If Move
                // throws, the catch returns false and the data stays under filePath + ".tmp".
                System.IO.File.Move(tempFilePath, filePath);
                
                LogHelper.WriteLog("文件加密成功: " + filePath);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("文件加密失败: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Mirror of EncryptFile with the same derived key and IV. If the file's length is not a
        /// multiple of 16 or its padding is invalid, FlushFinalBlock throws before Delete runs, so
        /// the original file is left in place and false is returned.
        /// </summary>
        public static bool DecryptFile(string filePath)
        {
            try
            {
                // 使用与LogForm相同的密钥
                string key = "YOUR_FILE_KEY";

                if (!System.IO.File.Exists(filePath))
                {
                    LogHelper.WriteLog("待解密文件不存在: " + filePath);
                    return false;
                }

                // 生成密钥和IV（与LogForm中保持一致）
                byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key.PadRight(32, '0').Substring(0, 32));
                byte[] ivBytes = System.Text.Encoding.UTF8.GetBytes(key.PadRight(16, '0').Substring(0, 16));
                
                // 创建临时文件
                string tempFilePath = filePath + ".tmp";
                
                // 创建AES解密器（使用CBC模式，与LogForm保持一致）
                using (System.Security.Cryptography.Aes aesAlg = System.Security.Cryptography.Aes.Create())
                {
                    aesAlg.Key = keyBytes;
                    aesAlg.IV = ivBytes;
                    aesAlg.Mode = System.Security.Cryptography.CipherMode.CBC;
                    aesAlg.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

                    System.Security.Cryptography.ICryptoTransform decrypt = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
                    
                    // Ciphertext is pushed through a write-mode CryptoStream, so the plaintext
                    // lands in the ".tmp" file.
                    using (System.IO.FileStream fsOut = new System.IO.FileStream(tempFilePath, System.IO.FileMode.Create))
                    using (System.Security.Cryptography.CryptoStream csOut = new System.Security.Cryptography.CryptoStream(fsOut, decrypt, System.Security.Cryptography.CryptoStreamMode.Write))
                    {
                        // 直接将所有加密字节读取并写入解密流
                        byte[] encryptedBytes = System.IO.File.ReadAllBytes(filePath);
                        csOut.Write(encryptedBytes, 0, encryptedBytes.Length);
                        csOut.FlushFinalBlock();
                    }
                }
                
                // 替换原文件
                System.IO.File.Delete(filePath);
                System.IO.File.Move(tempFilePath, filePath);
                
                LogHelper.WriteLog("文件解密成功: " + filePath);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("文件解密失败: " + ex.Message);
                return false;
            }
        }

        // 辅助方法
        private Aes CreateAesInstance()
        {
            // A new Aes object is created on every call, and the caller disposes it through its
            // using block.
            Aes aes = Aes.Create();
            aes.Key = _key;
            aes.Mode = _mode;
            aes.Padding = _padding;

            // In ECB mode the IV is left as the value Aes.Create produced, which ECB does not use.
            if (_mode == CipherMode.CBC && _iv != null)
            {
                aes.IV = _iv;
            }

            return aes;
        }

        // 静态方法
        public static byte[] Encrypt(byte[] data, byte[] key)
        {
            // The static pair always uses the key-only constructor and therefore ECB, so they
            // interoperate only with key-only instances, not with CBC ones.
            AESUtil aes = new AESUtil(key);
            return aes.Encrypt(data);
        }

        public static byte[] Decrypt(byte[] data, byte[] key)
        {
            AESUtil aes = new AESUtil(key);
            return aes.Decrypt(data);
        }

        /// <summary>
        /// Streams the input in 8192-byte chunks, so the whole file is never held in memory;
        /// FileMode.Create overwrites outputFile.
        /// </summary>
        public static void EncryptFile(string inputFile, string outputFile, byte[] key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;

                // aes.IV is passed here but has no effect in ECB mode.
                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (FileStream fsInput = new FileStream(inputFile, FileMode.Open, FileAccess.Read))
                using (FileStream fsOutput = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
                using (CryptoStream csEncrypt = new CryptoStream(fsOutput, encryptor, CryptoStreamMode.Write))
                {
                    byte[] buffer = new byte[8192];
                    int bytesRead;

                    while ((bytesRead = fsInput.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        csEncrypt.Write(buffer, 0, bytesRead);
                    }

                    // Appends the PKCS7 padding block once all input has been written.
                    csEncrypt.FlushFinalBlock();
                }
            }
        }

        /// <summary>
        /// Here the CryptoStream wraps the input file in read mode; padding is stripped when the
        /// last block is read.
        /// </summary>
        public static void DecryptFile(string inputFile, string outputFile, byte[] key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;

                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                using (FileStream fsInput = new FileStream(inputFile, FileMode.Open, FileAccess.Read))
                using (FileStream fsOutput = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
                using (CryptoStream csDecrypt = new CryptoStream(fsInput, decryptor, CryptoStreamMode.Read))
                {
                    byte[] buffer = new byte[8192];
                    int bytesRead;

                    while ((bytesRead = csDecrypt.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        fsOutput.Write(buffer, 0, bytesRead);
                    }
                }
            }
        }


    }
}
