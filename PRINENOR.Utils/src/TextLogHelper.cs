/*
 * Appends lines to a UTF-8 text log. A path with an extension is the log file itself. Otherwise a
 * file named by the local date, such as yyyy-MM-dd.log, is used inside that directory, so such
 * logs roll over daily. One static lock serializes writes from every instance in the process.
 */
using System;
using System.IO;
using System.Text;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 文本日志：路径带扩展名时写入该文件，否则写入该目录下按日期命名的文件。
    /// </summary>
    public class TextLogHelper
    {
        private static readonly object SyncRoot = new object();
        private readonly string _path;

        public TextLogHelper(string path)
        {
            _path = path;
        }

        /// <summary>
        /// 追加若干行日志。
        /// </summary>
        public void WriteLog(params string[] lines)
        {
            string file = Path.HasExtension(_path) ? _path : Path.Combine(_path, DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            lock (SyncRoot)
            {
                // Creates a missing directory. The path needs a directory part, because a bare
                // file name gives an empty directory name, which CreateDirectory rejects.
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                // Lines are joined with newlines plus one trailing newline, so calling with no
                // lines writes a single empty line.
                File.AppendAllText(file, string.Join(Environment.NewLine, lines) + Environment.NewLine, Encoding.UTF8);
            }
        }
    }
}
