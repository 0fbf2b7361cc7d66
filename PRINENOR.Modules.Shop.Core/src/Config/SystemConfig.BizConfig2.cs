/*
 * Reads and writes key/value text settings in one prefixed table. UpdateConfigItemToDB sets the
 * value of a key that already exists, and GetConfigItemDataList returns every key and value as a
 * DataTable.
 */
using System;
using System.Data;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Shop.Core.Config
{
    public partial class SystemConfig
    {
        /// <summary>
        /// 商城的长文本配置（表 va_Shop_System_Params2，ConfigKey/ConfigValue，如会员注册协议 MEMBER_AGREEMENT），
        /// 与框架的 SystemConfig.BizConfig2 同样读写
        /// </summary>
        public class BizConfig2
        {
            /// <summary>
            /// The name is rebuilt on every access, so it always carries the current table prefix.
            /// </summary>
            private static string TableName { get { return DBConfig.Tb_Prefix + "Shop_System_Params2"; } }

            /// <summary>
            /// 写入一个配置项；该项不存在时返回 false
            /// </summary>
            public static bool UpdateConfigItemToDB(string configKey, string configValue)
            {
                // This only updates and never inserts: a missing key changes no rows and yields
                // false. A null value is stored as an empty string, and ConfigValue is bound as
                // NText so long texts fit.
                return SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text,
                    "UPDATE " + TableName + " SET ConfigValue=@ConfigValue WHERE ConfigKey=@ConfigKey",
                    SQLHelper.MakeInParam("@ConfigValue", SqlDbType.NText, configValue ?? ""),
                    SQLHelper.MakeInParam("@ConfigKey", SqlDbType.NVarChar, configKey)) > 0;
            }

            /// <summary>
            /// 全部配置项（ConfigKey、ConfigValue）
            /// </summary>
            public static DataTable GetConfigItemDataList()
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text,
                    "SELECT ConfigKey,ConfigValue FROM " + TableName).Tables[0];
            }
        }
    }
}
