using System.IO;

namespace Intel.SoftwareManager.Core.Tools
{
    /// <summary>
    /// Standard CRC-32 (IEEE), computed by System.IO.Hashing.
    /// </summary>
    public class CRC32
    {
        public uint ComputeHash(Stream stream)
        {
            System.IO.Hashing.Crc32 crc32 = new System.IO.Hashing.Crc32();
            crc32.Append(stream);
            return crc32.GetCurrentHashAsUInt32();
        }
    }
}
