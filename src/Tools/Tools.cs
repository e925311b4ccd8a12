/*
 * Formats byte counts as human-readable sizes and deletes files or folders with retries. The size
 * formatter divides by 1024 step by step and stops at the first unit whose value is below 1024.
 * The delete helpers retry on any exception, pausing between attempts, and treat a target that is
 * already missing as success.
 */
using System;
using System.IO;
using System.Threading;
using Intel.SoftwareManager.Core.Properties;
using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.Core.Tools
{
    public partial class Tools
    {
        /// <summary>
        /// For example, 1536 is not below 1024, so it becomes 1.5 and is formatted with size_kb;
        /// 3221225472 is divided three times to 3 and uses size_gb. Values of 1024 TB or more still
        /// use size_tb, and negative input falls to size_byte.
        /// </summary>
        public static string ConvertBytesToGMKstring(double bytes)
        {
            string s = "";
            if (bytes < 1024)
            {
                s = string.Format(Resources.size_byte, bytes);
            }
            else
            {
                bytes = bytes/1024;
                if (bytes < 1024)
                {
                    s = string.Format(Resources.size_kb, bytes);
                }
                else
                {
                    bytes = bytes/1024;
                    if (bytes < 1024)
                    {
                        s = string.Format(Resources.size_mb, bytes);
                    }
                    else
                    {
                        bytes = bytes/1024;
                        if (bytes < 1024)
                        {

                            s = string.Format(Resources.size_gb, bytes);
                        }
                        else
                        {
                            bytes = bytes/1024;

                            s = string.Format(Resources.size_tb, bytes);
                        }
                    }
                }
            }
            return s;
        }

        public static bool RemoveFile(string fileName)
        {
            // some files can be locked just after CancelDownload(). So let's try to remove them with several attempts

            for (int i = 0; i < 5000; i += 500)
            {
                // The loop counter steps through 0, 500, … 4500, giving up to ten attempts with a
                // 500 ms pause after each failure, about five seconds in all before false is
                // returned.
                try
                {
                    if (File.Exists(fileName))
                    {
                        Log.LogMessage(" Removing file: " + fileName);
                        File.Delete(fileName);
                        Log.LogMessage(" Removed file: " + fileName);
                    }

                    // Also reached when the file never existed, so true means the file is absent,
                    // not that this call deleted it.
                    return true;
                }
                catch (Exception ex)
                {
                    Log.LogWarning(" Error during removing: " + fileName + " ; Error: " + ex.Message);

                    Thread.Sleep(500);
                }
            }


            return false;
        }

        public static bool RemoveDirectory(string folder)
        {
            // some files can be locked just after CancelDownload(). So let's try to remove them with several attempts

            for (int i = 0; i < 5000; i += 500)
            {
                try
                {
                    if (Directory.Exists(folder))
                    {
                        // A recursive delete removes all contents; one locked file inside makes
                        // the whole call throw and triggers another attempt.
                        Directory.Delete(folder, true);
                        Log.LogMessage(" Remove directory: " + folder);
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    Log.LogWarning(" Error during removing: " + folder + " ; Error: " + ex.Message);

                    Thread.Sleep(500);
                }
            }

            // Uses the same ten attempts as RemoveFile; false means the folder could still not be
            // removed after the last pause.
            return false;
        }
    }
}
