using System.IO;
using System.Text;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 文件操作。
    /// </summary>
    public static class FSHelper
    {
        /// <summary>
        /// 删除文件；文件不存在时不做什么。
        /// </summary>
        public static void DeleteFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// 以给定编码（如 "utf-8"）写文件，已有则覆盖，目录不存在时建立。
        /// </summary>
        public static void WriteFile(string filePath, string content, string encodingName)
        {
            string dir = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllText(filePath, content, Encoding.GetEncoding(encodingName));
        }
    }
}
