/*
 * Supplies this module's database connection string and the naming prefixes for its tables, views,
 * functions and stored procedures. ConnectionString reads the framework-wide DBConfig value on
 * every access instead of keeping its own copy, and each prefix is a fixed literal.
 */
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.MobileVerify.Config
{
    public class DBConfig
    {
        private static string _ConnectionString;
        public static string ConnectionString
        {
            get
            {
                // Read through on each call, so whatever the framework value is at that moment is
                // what callers get.
                return PRINENOR.FX.Core.Config.DBConfig.ConnectionString;
            }
        }

        #region 数据表、视图、查询函数、存储过程、触发器等数据库对象命名前缀
        /// <summary>
        /// 表前缀
        /// </summary>
        public static string Tb_Prefix
        {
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
        /// 查询函数前缀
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
        #endregion
    }
}
