/*
 * Holds the shop's database settings: the connection string is read from the framework's DBConfig
 * on each access, and Tb_Prefix supplies the fixed table prefix.
 */
namespace PRINENOR.Modules.Shop.Core.Config
{
    /// <summary>
    /// 商城模块数据库设置（连接串取自框架配置，表前缀 va_）
    /// </summary>
    public class DBConfig
    {
        public static string ConnectionString
        {
            get { return PRINENOR.FX.Core.Config.DBConfig.ConnectionString; }
        }

        public static string Tb_Prefix
        {
            get { return "va_"; }
        }
    }
}
