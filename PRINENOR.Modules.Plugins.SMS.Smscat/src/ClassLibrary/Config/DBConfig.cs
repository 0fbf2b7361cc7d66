/*
 * Static data-access settings. The connection string is read through from FX.Core.Config.DBConfig
 * on each call, and the table, view, function and stored-procedure name prefixes are fixed
 * literals. DAOBase reads these values for its defaults and its prefix properties.
 */
namespace PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Config
{
	using System.Web;



	/// <summary>
	/// 数据库配置文件
	/// </summary>
	public class DBConfig
	{
        private static string _ConnectionString;
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                // Each get forwards to FX.Core.Config.DBConfig, and nothing is stored in this
                // class.
                return FX.Core.Config.DBConfig.ConnectionString;
            }
        }

        /// <summary>
        /// 数据库表名前缀（这个值被用于部分表。如果这个值改变，则不要改变其他表的值）
        /// </summary>
        public static string Tb_Prefix
        {
            get
            {
                // All four prefixes return the same literal but are separate properties, so
                // changing one leaves the names built from the others unchanged.
                return "va_";
            }
        }

        /// <summary>
        /// 视图表名前缀
        /// </summary>
        public static string View_Prefix
        {
            get
            {
                return "va_";
            }
        }

        /// <summary>
        /// 函数表名前缀
        /// </summary>
        public static string Function_Prefix
        {
            get
            {
                return "va_";
            }
        }
        /// <summary>
        /// 存储过程表名前缀
        /// </summary>
        public static string Sp_Prefix
        {
            get
            {
                return "va_";
            }
        }
	}
}
