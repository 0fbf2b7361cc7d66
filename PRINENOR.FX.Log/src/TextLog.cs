/*
 * Writes leveled text log entries into a folder under the web application's App_Data/logs
 * directory. The constructor resolves and checks the folder once. Debug, Info and Error each
 * compare the level fixed in LogConfig with their own threshold before calling WriteLog. WriteLog
 * builds a header line, a separator and the content and hands all three to TextLogHelper. With
 * LOG_LEVEL 3 every level is written; at 2 Debug is skipped, and at 1 only Error remains.
 */
using System;
using System.IO;
using System.Web;
using PRINENOR.Utils;

namespace PRINENOR.FX.Log
{
    /// <summary>
    ///  记录文本日志。日志级别由代码控制。
    ///  代码级别：LOG_LEVEL = 3
    /// </summary> 
    public class TextLog
    {
        /// <summary>
        /// 日志级别 : 1=ERROR,2=INFO,3=DEBUG【级别越低，记录的数量越少】
        /// </summary>
        int logLevel;
        /// <summary>
        /// 日志记录帮助类
        /// </summary>
        TextLogHelper textLogHelper;
        /// <summary>
        /// 日志文件的存储目录[完整目录]
        /// </summary>
        string fullFolder = "";

        /// <summary>
        /// <refdoc>使用说明:</refdoc>
        /// <code>
        /// private static TextLog error = new TextLog("");
        /// private static TextLog info = new TextLog("");
        /// </code>
        /// </summary>
        public TextLog(string subLogFolder)
        {
            // MapPath needs HttpContext.Current, so constructing a TextLog outside an HTTP request
            // fails here.
            string logFolder = HttpContext.Current.Server.MapPath("/App_Data/logs"); ;
            logLevel = LogConfig.LOG_LEVEL;
            if (subLogFolder.StartsWith("/"))
            {
                throw new Exception("subLogFolder不能以“/”开头！");
            }
            if (subLogFolder.EndsWith("/"))
            {
                throw new Exception("subLogFolder不能以“/”结尾！");
            }
            // For subLogFolder "systemlogs/error" the result is the mapped logs root plus
            // "\systemlogs\error", with forward slashes turned into backslashes.
            this.fullFolder = logFolder + "\\" + subLogFolder.Replace("/", "\\");
            textLogHelper = new TextLogHelper(fullFolder);
        }
                
        /// <summary>
        /// 写DEBUG级日志。
        /// </summary>
        /// <param name="className">日志关键点：指类或方法的名称。</param>
        /// <param name="content">该关键点输出的内容。</param>
        public void Debug(string className, string content)
        {
            // 3 is the highest level, so Debug entries appear only when LOG_LEVEL is at least 3.
            if (logLevel >= 3)
            {
                WriteLog("DEBUG", className, content);
            }
        }

        /// <summary>
        /// 写INFO级日志。
        /// </summary>
        /// <param name="className">日志关键点：指类或方法的名称。</param>
        /// <param name="content">该关键点输出的内容。</param>
        public void Info(string className, string content)
        {
            if (logLevel >= 2)
            {
                WriteLog("INFO", className, content);
            }
        }

        /// <summary>
        /// 写ERROR级日志。
        /// </summary>
        /// <param name="className">日志关键点：指类或方法的名称。</param>
        /// <param name="content">该关键点输出的内容。</param>
        public void Error(string className, string content)
        {
            if (logLevel >= 1)
            {
                WriteLog("ERROR", className, content);
            }
        }

        /// <summary>
        /// 写日志
        /// 文件格式：
        /// 年-月-日 时:分:秒.毫秒 日志级别 类名或操作说明
        /// ================================================================== 【换行后的分隔线】
        /// 日志记录内容                                                       【另起一行，接着写日志内容】
        /// </summary>
        /// <param name="className">类名或操作说明</param>
        /// <param name="content">日志记录内容</param>
        protected void WriteLog(string type, string className, string content)
        {
            // 检查目标目录是否存在，不存在就创建一级子目录
            if (!Directory.Exists(fullFolder))
            {
                // CreateDirectory also creates any missing parent folders, so nested subfolders
                // work on first use.
                Directory.CreateDirectory(fullFolder);
            }

            string log1, log2, log3;
            // The header uses local time with millisecond precision, then the level word and the
            // key point, separated by single spaces.
            log1 = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + type + " " + className;
            log2 = "==================================================================";
            log3 = content;
            this.textLogHelper.WriteLog(log1, log2, log3);
        }

    }
}
