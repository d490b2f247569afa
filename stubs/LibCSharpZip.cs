// Stand-in for the LibCSharpZip library: unzipping through System.IO.Compression.
using System.IO;
using System.IO.Compression;

namespace LibCSharpZip
{
    public static class ZipApi
    {
        /// <summary>
        /// Extracts zipFile into destDir, creating it and overwriting files already there, and
        /// returns the folder that holds the extracted files.
        /// </summary>
        public static string Unzip(string zipFile, string destDir)
        {
            string dir = Path.GetFullPath(destDir.Replace('\\', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(dir);
            using (ZipArchive zip = ZipFile.OpenRead(zipFile))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    string path = Path.Combine(dir, entry.FullName);
                    if (entry.Name == "")
                    {
                        Directory.CreateDirectory(path);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    entry.ExtractToFile(path, true);
                }
            }
            return dir.TrimEnd(Path.DirectorySeparatorChar);
        }
    }
}
