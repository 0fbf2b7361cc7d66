/*
 * Gives the portal's connection string and the name prefixes that other code joins into SQL text;
 * for example, SystemConfig builds va_Portal_System_Params from Tb_Prefix plus "System_Params".
 */
namespace PRINENOR.Modules.Portal.Core.Config
{
    /// <summary>
    /// 门户模块数据库设置（连接串取自框架配置；门户的表名前缀 va_Portal_）
    /// </summary>
    public class DBConfig
    {
        public static string ConnectionString
        {
            get { return PRINENOR.FX.Core.Config.DBConfig.ConnectionString; }
        }

        public static string Tb_Prefix
        {
            get { return "va_Portal_"; }
        }

        public static string View_Prefix
        {
            get { return "va_Portal_"; }
        }

        /// <summary>
        /// Functions and stored procedures use the shorter prefix, without the module part.
        /// </summary>
        public static string Function_Prefix
        {
            get { return "va_"; }
        }

        public static string Sp_Prefix
        {
            get { return "va_"; }
        }
    }
}
