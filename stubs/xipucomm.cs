// Stand-in for the xipucomm helper library: connection ids as IP text, JSON file text and
// reduced copies of images (System.Drawing).
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;

namespace xipucomm
{
    public static class xip
    {
        /// <summary>The id is the IPv4 address bytes read little-endian.</summary>
        public static string IntIp2StrIP(uint ip)
        {
            return new IPAddress((long)ip).ToString();
        }
    }

    public static class xfiles
    {
        /// <summary>
        /// The whole text of the file; a backslash in the path is a separator, and a byte order
        /// mark is dropped.
        /// </summary>
        public static string ReadAllJsonText(string path)
        {
            return File.ReadAllText(path.Replace('\\', Path.DirectorySeparatorChar)).TrimStart('\uFEFF');
        }
    }

    public static class xImage
    {
        /// <summary>
        /// Writes srcFile scaled by scale (at least one pixel each way) to destFile as JPEG;
        /// false on any failure.
        /// </summary>
        public static bool GetReducedImage(string srcFile, double scale, string destFile)
        {
            try
            {
                using (var src = Image.FromFile(srcFile))
                using (var dest = new Bitmap(src, System.Math.Max(1, (int)(src.Width * scale)), System.Math.Max(1, (int)(src.Height * scale))))
                {
                    dest.Save(destFile, ImageFormat.Jpeg);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
