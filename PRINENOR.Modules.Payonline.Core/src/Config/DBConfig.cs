/*
 * Supplies the module's database settings. The connection string is read from the framework
 * configuration on every access, and each object-name prefix is the fixed text "va_".
 */
using PRINENOR.FX.Core.Logging;

namespace PRINENOR.Modules.Payonline.Core.Config {
    public class DBConfig {
        /// <summary>
        /// 存储数据库连接字符串属性
        /// </summary>
        private static string _ConnectionString;
        /// <summary>
        /// 获取数据库连接字符串
        /// </summary>
        public static string ConnectionString {
            get {
                // Nothing is cached here, so a change to the framework setting is seen on the next
                // read.
                return PRINENOR.FX.Core.Config.DBConfig.ConnectionString;
            }
        }

        /// <summary>
        /// 获取数据库表名前缀
        /// </summary>
        public static string Tb_Prefix {
            get {
                // Tables, views, functions and procedures each return their own copy of the same
                // literal, so changing one getter leaves the others as they are.
                return "va_";
            }
        }
        /// <summary>
        /// 获取数据库视图名前缀
        /// </summary>
        public static string View_Prefix {
            get {
                return "va_";
            }
        }

        /// <summary>
        /// 获取数据库方法名前缀
        /// </summary>
        public static string Function_Prefix {
            get {
                return "va_";
            }
        }

        /// <summary>
        /// 获取数据库存存储方法名前缀
        /// </summary>
        public static string Sp_Prefix {
            get {
                return "va_";
            }
        }
    }
}
