/*
 * Writes plug-in log entries at debug, info or error level into the weixinlogs/pay/JSAPI folder
 * through the framework's TextLog. Each call makes a new logger for that folder, so no logger
 * state is shared between calls.
 */
using System.Web;
using PRINENOR.FX.Log;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary
{
	/// <summary>
	/// 日志类
	/// </summary>
	public class LogHelper
	{
		/// <summary>
		/// 记录微信日志的文件夹
		/// </summary>
		private static string logFolder = "weixinlogs/pay/JSAPI";

		public static void Debug(string keyPoint, string content)
		{
			TextLog logger = new TextLog(logFolder);

			logger.Debug(keyPoint, content);
		}
		public static void Info(string keyPoint, string content)
		{
			TextLog logger = new TextLog(logFolder);

			logger.Info(keyPoint, content);
		}
		public static void Error(string keyPoint, string content)
		{
			TextLog logger = new TextLog(logFolder);

			logger.Error(keyPoint, content);
		}
	}
}
