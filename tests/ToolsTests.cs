/*
 * Checks the static helpers in Tools: size text in binary units, file digests as text, and
 * removing files and directories. Missing paths are part of each check: digests of a missing file
 * come back empty, and removing a missing file or directory still reports success.
 */
using System;
using System.IO;
using Intel.SoftwareManager.Core.Tools;
using Xunit;

namespace Tests
{
    public class ToolsTests
    {
        [Fact]
        public void SizeTextUsesTheLargestUnitBelow1024()
        {
            // Below 1024 the size is whole bytes; above, it is divided by 1024 per unit with one
            // decimal, so 1536 gives 1.5 Kb.
            Assert.Equal("512 b", Tools.ConvertBytesToGMKstring(512));
            Assert.Equal("1.5 Kb", Tools.ConvertBytesToGMKstring(1536));
            Assert.Equal("1.5 Mb", Tools.ConvertBytesToGMKstring(1.5 * 1024 * 1024));
            Assert.Equal("2.0 Gb", Tools.ConvertBytesToGMKstring(2.0 * 1024 * 1024 * 1024));
            // Terabytes are the largest unit checked here; 5 × 1024⁴ bytes divides down to exactly
            // 5.0.
            Assert.Equal("5.0 Tb", Tools.ConvertBytesToGMKstring(5.0 * 1024 * 1024 * 1024 * 1024));
        }

        [Fact]
        public void ChecksumsOfAFileAndOfAMissingFile()
        {
            string file = Path.GetTempFileName();
            // All four digests below are of these nine bytes of text, written without a trailing
            // newline.
            File.WriteAllText(file, "123456789");

            Assert.Equal("25f9e794323b453885f5181f1b624d0b", Tools.CalculateFileMD5Hash(file));
            Assert.Equal("f7c3bc1d808e04732adf679965ccc34ca7ae3441", Tools.CalculateFileSHA1Hash(file));
            Assert.Equal("15e2b0d3c33891ebb0f1ef609ec419420c20e320ce94c65fbc8c3312448eb225", Tools.CalculateFileSHA256Hash(file));
            // The CRC-32 is given as the decimal text of its unsigned value, not as hex.
            Assert.Equal("3421780262", Tools.CalculateFileCrc32Hash(file));

            // Once the file is gone, each helper is expected to return an empty string rather than
            // throw.
            File.Delete(file);
            Assert.Equal("", Tools.CalculateFileMD5Hash(file));
            Assert.Equal("", Tools.CalculateFileSHA1Hash(file));
            Assert.Equal("", Tools.CalculateFileSHA256Hash(file));
            Assert.Equal("", Tools.CalculateFileCrc32Hash(file));
        }

        [Fact]
        public void RemoveFileAndRemoveDirectory()
        {
            string folder = Path.Combine(Path.GetTempPath(), "core-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            string file = Path.Combine(folder, "sub", "a.bin");
            File.WriteAllText(file, "a");

            Assert.True(Tools.RemoveFile(file));
            Assert.False(File.Exists(file));
            // Removing a file that is already gone still reports success.
            Assert.True(Tools.RemoveFile(file));
            File.WriteAllText(file, "a");
            // The folder still holds the sub folder and a file, so removal must work on a folder
            // that is not empty.
            Assert.True(Tools.RemoveDirectory(folder));
            Assert.False(Directory.Exists(folder));
            Assert.True(Tools.RemoveDirectory(folder));
        }
    }
}
