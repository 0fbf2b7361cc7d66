/*
 * Holds static database settings for the member component. The connection string is read from
 * FX.Core.Config.DBConfig on each access, and every object-name prefix is the fixed literal va_.
 */
namespace PRINENOR.BizComponents.Member.Core.Config
{
    public class DBConfig
    {
        static string _ConnectionString;

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public static string ConnectionString
            {
            // Nothing is cached here, so every read goes to FX.Core.Config.DBConfig.
            get
                {
                return FX.Core.Config.DBConfig.ConnectionString;
                }
        }

        /// <summary>
        /// 表前缀
        /// </summary>
        public static string Tb_Prefix
            {
            // All four prefixes return their own literal, so changing one leaves the others
            // unchanged.
            get
            {
                return "va_";
            }
        }
        /// <summary>
        /// 视图前缀
        /// </summary>
        public static string View_Prefix
        {
            get
            {
                return "va_";
            }
        }
        /// <summary>
        /// 自定义函数前缀
        /// </summary>
        public static string Function_Prefix
        {
            get
            {
                return "va_";
            }
        }
        /// <summary>
        /// 存储过程前缀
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
