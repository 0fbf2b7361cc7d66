using System.IO;
using System.Text;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 文件操作帮助类。
    /// </summary>
    public static partial class FSHelper
    {
        /// <summary>
        /// 写文件（覆盖），目录不存在时创建。
        /// </summary>
        public static void WriteFile(string path, string content, string encodingName)
        {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(path, content, Encoding.GetEncoding(encodingName));
        }

        /// <summary>
        /// 删除文件；文件不存在时什么也不做。
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (File.Exists(path)) File.Delete(path);
        }
    }
}
