/*
 * Supplies database settings to this library: a connection string read from the application config
 * and cached, plus fixed name prefixes. DAOBase and TransactionWrapper read these static members.
 */
using System.Configuration;

namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Config
{
    public class DBConfig
    {
        /// <summary>
        /// Null until the first read of ConnectionString, then it holds the cached value.
        /// </summary>
        private static string _ConnectionString;
        /// <summary>
        /// 数据库连接串
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                // Read once and then reused for the life of the process. If the config has no
                // entry named "ConnectionString", the indexer returns null and this line throws
                // NullReferenceException.
                if (_ConnectionString == null)
                {
                    _ConnectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;
                }
                return DBConfig._ConnectionString;
            }
        }

        /// <summary>
        /// 表名统一前缀
        /// </summary>
        public static string Tb_Prefix
        {
            get
            {
                // All four prefixes return this same literal, so tables, views, functions and
                // procedures share one prefix.
                return "va_";
            }
        }
        /// <summary>
        /// 视图统一前缀
        /// </summary>
        public static string View_Prefix
        {
            get
            {
                return "va_";
            }
        }
        /// <summary>
        /// 自定义函数统一前缀
        /// </summary>
        public static string Function_Prefix
        {
            get
            {
                return "va_";
            }
        }
        /// <summary>
        /// 存储过程统一前缀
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
