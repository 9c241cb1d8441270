using System.IO;

namespace Meldemex.Core.Common.Zip
{
    internal class ZipConstants
    {
        public const uint EndOfCentralDirectorySignature = 0x06054b50;
        public const int ZipDirEntrySignature = 0x02014b50;
        public const int ZipEntryDataDescriptorSignature = 0x08074b50;
        public const int ZipEntrySignature = 0x04034B50;
    }

    /// <summary>
    /// Summary description for CRC32.
    /// </summary>
    public class CRC32
    {
        #region CRC Computation

        private const int BUFFER_SIZE = 8192;
        private int _TotalBytesRead;
        private readonly uint[] crc32Table;

        public CRC32()
        {
            // Reflected form of the standard CRC-32 polynomial. The 256-entry table lets each
            // input byte be handled with one lookup instead of eight shift steps.
            uint dwPolynomial = 0xEDB88320;
            uint i, j;
            crc32Table = new uint[256];
            uint dwCrc;
            for (i = 0; i < 256; i++)
            {
                dwCrc = i;
                for (j = 8; j > 0; j--)
                {
                    if ((dwCrc & 1) == 1)
                    {
                        dwCrc = (dwCrc >> 1) ^ dwPolynomial;
                    }
                    else
                    {
                        dwCrc >>= 1;
                    }
                }
                crc32Table[i] = dwCrc;
            }
        }

        public int TotalBytesRead
        {
            get
            {
                return _TotalBytesRead;
            }
        }

        /// <summary>
        /// Returns the CRC32 for the specified stream.
        /// </summary>
        /// <param name="input">The stream over which to calculate the CRC32</param>
        /// <returns>the CRC32 calculation</returns>
        public uint GetCrc32(Stream input)
        {
            return GetCrc32AndCopy(input, null);
        }

        /// <summary>
        /// Returns the CRC32 for the specified stream, and writes the input into the output stream.
        /// </summary>
        /// <param name="input">The stream over which to calculate the CRC32</param>
        /// <param name="output">The stream into which to deflate the input</param>
        /// <returns>the CRC32 calculation</returns>
        public uint GetCrc32AndCopy(Stream input, Stream output)
        {
            // Starting from all ones and inverting at the end gives standard CRC-32, e.g.
            // 0xCBF43926 for the ASCII text "123456789". An empty stream gives 0.
            uint runningCrc32Result = 0xFFFFFFFF;
            byte[] buffer = new byte[BUFFER_SIZE];
            int size = BUFFER_SIZE;
            // Reset on every call, so TotalBytesRead reflects the last call only.
            _TotalBytesRead = 0;

            int bytesRead = input.Read(buffer, 0, size);
            // Each chunk is copied out as it is read. The final zero-length read writes nothing.
            if (output != null) output.Write(buffer, 0, bytesRead);
            _TotalBytesRead += bytesRead;
            while (bytesRead > 0)
            {
                for (int i = 0; i < bytesRead; i++)
                {
                    // The running value's low byte XOR the input byte selects the table entry.
                    runningCrc32Result = ((runningCrc32Result) >> 8) ^ crc32Table[(buffer[i]) ^ ((runningCrc32Result) & 0x000000FF)];
                }

                bytesRead = input.Read(buffer, 0, size);
                if (output != null) output.Write(buffer, 0, bytesRead);
                _TotalBytesRead += bytesRead;
            }
            return ~runningCrc32Result;
        }
        #endregion
    }
}
