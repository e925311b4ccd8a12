/*
 * Computes hex digests of a file's contents with MD5, SHA-1 or SHA-256, and a CRC32 value through
 * the CRC32 class. Each method follows the same pattern: it returns an empty string at once if the
 * file is not there, and otherwise opens the file read-only while letting other readers share it.
 * It then hashes the whole stream in one call and formats the result. Any exception is logged and
 * swallowed, so an empty string stands for both a missing file and a failure.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.Core.Tools
{
    public partial class Tools
    {
        /// <summary>
        /// Calculates file MD5 hash. Returns string.Empty if file does not exist or error
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string CalculateFileMD5Hash(string filePath)
        {
            string hash = string.Empty;

            // File.Exists also returns false for a null or empty path, so such input yields the
            // empty string without reaching the try block.
            if (!File.Exists(filePath))
                return hash;

            // If the file disappears between the existence check and the open, the open throws and
            // the caught error leaves the result empty.
            try
            {

                // FileShare.Read allows hashing while another process has the file open for
                // reading, but the open fails if a writer holds it; that failure also ends in the
                // empty result.
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
                    {
                        md5.ComputeHash(stream);
                        // BitConverter produces pairs like "AB-0C"; removing the dashes and
                        // lowering the case gives "ab0c", so an MD5 result is 32 hex characters.
                        hash = BitConverter.ToString(md5.Hash).Replace("-", "").Replace("==", "").ToLower();
                    }
                }


            }
            catch (Exception e)
            {
                Log.LogError("CalculateFileMD5Hash error: " + e.Message);
            }

            return hash;
        }


        /// <summary>
        /// Calculates file SHA1 hash. Returns string.Empty if file does not exist or error
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string CalculateFileSHA1Hash(string filePath)
        {
            string hash = string.Empty;

            if (!File.Exists(filePath))
                return hash;

            try
            {
                
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {

                    using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
                    {
                        sha1.ComputeHash(stream);
                        // Uses the same formatting as MD5 and yields 40 lowercase hex characters
                        // for the 20-byte SHA-1 digest.
                        hash = BitConverter.ToString(sha1.Hash).Replace("-", "").ToLower();
                    }

                }

                    
            }
            catch (Exception e)
            {
                Log.LogError("CalculateFileSHA1Hash error: " + e.Message);
            }

            return hash;
        }

        /// <summary>
        /// Calculates file SHA256 hash. Returns string.Empty if file does not exist or error
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string CalculateFileSHA256Hash(string filePath)
        {
            string hash = string.Empty;

            if (!File.Exists(filePath))
                return hash;

            try
            {

                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (SHA256Managed sha256 = new SHA256Managed())
                    {
                        sha256.ComputeHash(stream);
                        // The 32-byte SHA-256 digest becomes 64 lowercase hex characters.
                        hash = BitConverter.ToString(sha256.Hash).Replace("-", "").ToLower();
                    }
                }

                    
            }
            catch (Exception e)
            {
                Log.LogError("CalculateFileSHA256Hash error: " + e.Message);
            }

            return hash;
        }

        /// <summary>
        /// Calculates file CRC32 hash. Returns string.Empty if file does not exist or error
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string CalculateFileCrc32Hash(string filePath)
        {
            string hash = string.Empty;

            if (!File.Exists(filePath))
                return hash;

            try
            {
                CRC32 crc32 = new CRC32();

                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Unlike the other methods, the string is whatever ToString gives for the
                    // value that ComputeHash returns, not the hex formatting used above.
                    hash = crc32.ComputeHash(stream).ToString();
                }
            }
            catch (Exception e)
            {
                Log.LogError("CalculateFileCrc32Hash error: " + e.Message);
            }

            return hash;
        }
    }
}
