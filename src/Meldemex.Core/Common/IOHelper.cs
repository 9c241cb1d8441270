using System;
using System.Collections.Generic;
using System.IO;

namespace Meldemex.Core.Common
{
    public static class IOHelper
    {
        /// <summary>
        /// Reads every line of a file that its writer may still hold open, so the file is opened
        /// with FileShare.ReadWrite instead of the exclusive read File.ReadAllLines asks for.
        /// </summary>
        public static string[] WriteSafeReadAllLines(string path)
        {
            var lines = new List<string>();
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lines.Add(line);
                }
            }

            return lines.ToArray();
        }

        /// <summary>
        /// A new, unique folder path under the temp path, its name starting with folderNamePrefix
        /// when one is given.
        /// </summary>
        public static string GetTempFolderPath(bool createFolder, string folderNamePrefix)
        {
            var folderPath = Path.Combine(Path.GetTempPath(), folderNamePrefix + Guid.NewGuid().ToString("N"));
            if (createFolder)
            {
                Directory.CreateDirectory(folderPath);
            }

            return folderPath;
        }

        /// <summary>
        /// A new, unique file path in the temp path with the given extension, such as ".xml". The
        /// file is not created.
        /// </summary>
        public static string GetTempFileName(string extension)
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        }

        public static void DeleteDirectoryWithNoExceptionsThrown(string path, bool recursive = true)
        {
            try
            {
                Directory.Delete(path, recursive);
            }
            catch (Exception)
            {
            }
        }
    }
}
