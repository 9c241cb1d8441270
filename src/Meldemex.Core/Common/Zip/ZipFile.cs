namespace Meldemex.Core.Common.Zip
{
    /// <summary>
    /// A zip archive on disk; extraction is done by the framework's System.IO.Compression.
    /// </summary>
    public class ZipFile
    {
        private readonly string _zipFilePath;

        public ZipFile(string zipFilePath)
        {
            _zipFilePath = zipFilePath;
        }

        /// <summary>
        /// Extracts every entry into folder, keeping the archive's folder structure.
        /// </summary>
        public void ExtractAll(string folder)
        {
            System.IO.Compression.ZipFile.ExtractToDirectory(_zipFilePath, folder);
        }
    }
}
