/*
 * Loads system configuration into one SystemConfig object made of three parts: business settings
 * read from the System_Params table, plus application and local settings filled in code.
 * SystemConfig.Load calls each part's Load in turn (business, application, local) and throws as
 * soon as one reports failure, adding that part's error text to the message. BizConfig turns
 * ConfigKey/ConfigValue rows into typed read-only properties, where flags are true only for the
 * value "1". It also offers helpers to read, list and update single rows directly. The
 * verification key and the bill number prefixes are fixed in code and are not taken from the
 * table.
 */
using System;
using System.Data.SqlClient;
using System.Data;

using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.Core.Config
{
    /// <summary>
    /// 系统配置
    /// </summary>
    public class SystemConfig
    {
        /// <summary>
        /// 加载系统配置
        /// </summary>
        /// <param name="configInfo">系统配置实体类对象</param>
        public static void Load(out SystemConfig configInfo)
        {
            // configInfo is created first and its parts are attached one by one; because an out
            // parameter writes straight to the caller's variable, a caller that catches the
            // exception may still hold a partly filled object.
            configInfo = new SystemConfig();
            string errorMsg = null;
            #region 加载BizConfig配置
            BizConfig bizConfigInfo = null;

            // Business settings are loaded first, and they are the only part that reads the
            // database.
            if (SystemConfig.BizConfig.Load(out bizConfigInfo, out errorMsg) == true)
            {
                configInfo.BizConfigInfo = bizConfigInfo;
            }
            else
            {
                throw new Exception("加载SystemConfig.BizConfig失败：" + errorMsg);
            }
            #endregion

            #region 加载AppConfig配置
            AppConfig appConfigInfo = null;

            // AppConfig and LocalConfig only assign fixed values, so these branches fail only if
            // building the object throws.
            if (SystemConfig.AppConfig.Load(out appConfigInfo, out errorMsg) == true)
            {
                configInfo.AppConfigInfo = appConfigInfo;
            }
            else
            {
                throw new Exception("加载SystemConfig.AppConfig失败：" + errorMsg);
            }
            #endregion

            #region 加载LocalConfig配置
            LocalConfig localConfigInfo = null;

            if (SystemConfig.LocalConfig.Load(out localConfigInfo, out errorMsg) == true)
            {
                configInfo.LocalConfigInfo = localConfigInfo;
            }
            else
            {
                throw new Exception("加载SystemConfig.LocalConfig失败：" + errorMsg);
            }
            #endregion
        }

        /// <summary>
        /// The three parts are settable; SystemConfig.Load assigns each one only after that part
        /// loaded successfully.
        /// </summary>
        public BizConfig BizConfigInfo { get; set; }

        public AppConfig AppConfigInfo { get; set; }

        public LocalConfig LocalConfigInfo { get; set; }

        /// <summary>
        /// 业务配置
        /// </summary>
        public class BizConfig
        {
            /// <summary>
            /// Key names of the System_Params rows; BizConfig.Load looks keys up with matching
            /// literal strings rather than these constants, so renaming a key means changing both
            /// places.
            /// </summary>
            public class ConfigKey
            {
                public const string SYSTEM_ISINSTALLED = "SYSTEM_ISINSTALLED";
                public const string MYCENTER_ENABLED = "MYCENTER_ENABLED";
                public const string MYCENTER_MOBILE_BANNER = "MYCENTER_MOBILE_BANNER";
                public const string MYCENTER_MOBILE_BANNER_LINK = "MYCENTER_MOBILE_BANNER_LINK";
                public const string COMPANY_NAME = "COMPANY_NAME";
                public const string COMPANY_PHONE = "COMPANY_PHONE";
                public const string COMPANY_ADDRESS = "COMPANY_ADDRESS";
                public const string GOODS_STOCKINIT_STATUS = "GOODS_STOCKINIT_STATUS";
                public const string GIFT_STOCKINIT_STATUS = "GIFT_STOCKINIT_STATUS";
                public const string POINT_XS_CONSUME_DONATE = "POINT_XS_CONSUME_DONATE";
                public const string POINT_XS_EQUAL_MONEY = "POINT_XS_EQUAL_MONEY";
                public const string CHARGEITEM_APPLY_STOCKMANAGE = "CHARGEITEM_APPLY_STOCKMANAGE";
                public const string GIFT_APPLY_STOCKMANAGE = "GIFT_APPLY_STOCKMANAGE";
                public const string PRINT_WALLET_CHARGE_BILL = "PRINT_WALLET_CHARGE_BILL";
                public const string PRINT_CONSUME_CHARGE_BILL = "PRINT_CONSUME_CHARGE_BILL";
                public const string NOTIFY_MEMBER_WHEN_CHARGED = "NOTIFY_MEMBER_WHEN_CHARGED";
                public const string NOTIFY_MEMBER_WHEN_WITHDRAWED = "NOTIFY_MEMBER_WHEN_WITHDRAWED";
                public const string NOTIFY_MEMBER_WHEN_CONSUMED = "NOTIFY_MEMBER_WHEN_CONSUMED";
                public const string ITEM_COUNT_PERBILL = "ITEM_COUNT_PERBILL";
                public const string BILL_CUSTOM_INFO = "BILL_CUSTOM_INFO";
            }
            /// <summary>
            /// 会员账户校验秘钥
            /// </summary>
            public string MemberAccountVerificationKey
            {
                // Fixed in code rather than read from System_Params; MemberAccountGuard mixes it
                // into every balance and points verification code.
                get
                {
                    return "YOUR_MEMBER_ACCOUNT_VERIFICATION_KEY";
                }
            }
            /****bill pre fix of various bill-system code*****/
            /// <summary>
            /// 普通单据编号前缀
            /// </summary>
            public string NormalBillNo_Prefix { get { return "S"; } }
            /// <summary>
            /// 促销类单据编号前缀
            /// </summary>
            public string CXBillNo_Prefix { get { return "T"; } }
            /// <summary>
            /// 收费项目单据编号前缀——页面上的
            /// </summary>
            public string ChargeItemInBillNo_Prefix { get { return "R"; } }
            /// <summary>
            /// 收费项目单据编号前缀——前台上的
            /// </summary>
            public string ChargeItemOutBillNo_Prefix { get { return "C"; } }
            /// <summary>
            /// 赠品单据编号前缀——页面上的
            /// </summary>
            public string GiftInBillNo_Prefix { get { return "R"; } }
            /// <summary>
            /// 赠品单据编号前缀——前台上的
            /// </summary>
            public string GiftOutBillNo_Prefix { get { return "C"; } }

            /// <summary>
            /// Load assigns every one of these private fields from the table, so their initial
            /// values remain only in a BizConfig created with new and never loaded.
            /// </summary>
            private bool _System_IsInstalled = true;
            /// <summary>
            /// 系统是否已经安装
            /// </summary>
            public bool System_IsInstalled
            {
                get { return _System_IsInstalled; }
            }
            private bool _MyCenter_Enabled = true;
            /// <summary>
            /// 手机端会员中心功能是否启用
            /// </summary>
            public bool MyCenter_Enabled
            {
                get { return _MyCenter_Enabled; }
            }
            /// <summary>
            /// String settings have no default; they stay null until Load copies the row's
            /// ConfigValue, which becomes an empty string when the stored value is NULL.
            /// </summary>
            private string _MyCenter_Mobile_Banner;

            public string MyCenter_Mobile_Banner
            {
                get { return _MyCenter_Mobile_Banner; }
            }

            private string _MyCenter_Mobile_Banner_Link;

            public string MyCenter_Mobile_Banner_Link
            {
                get { return _MyCenter_Mobile_Banner_Link; }
            }

            private string _CompanyName;

            public string CompanyName
            {
                get { return _CompanyName; }
            }

            private string _CompanyPhone;

            public string CompanyPhone
            {
                get { return _CompanyPhone; }
            }

            private string _CompanyAddress;

            public string CompanyAddress
            {
                get { return _CompanyAddress; }
            }

            /// <summary>
            /// Read with int.Parse: a value such as "10" gives 10, while an empty or non-numeric
            /// value makes Load fail.
            /// </summary>
            private int _Point_XS_Consume_Donate = 1;
            /// <summary>
            /// 消费多少赠送积分数
            /// </summary>
            public int Point_XS_Consume_Donate { get { return _Point_XS_Consume_Donate; } }
            private int _Point_XS_Equal_Money = 1;
            /// <summary>
            /// 多少积分可以抵消费
            /// </summary>
            public int Point_XS_Equal_Money { get { return _Point_XS_Equal_Money; } }

            private bool _ChargeItem_Apply_StockManage = true;
            /// <summary>
            /// 收费项目应用库存管理
            /// </summary>
            public bool ChargeItem_Apply_StockManage { get { return _ChargeItem_Apply_StockManage; } }

            private bool _Gift_Apply_StockManage = true;
            /// <summary>
            /// 赠品应用库存管理
            /// </summary>
            public bool Gift_Apply_StockManage { get { return _Gift_Apply_StockManage; } }

            private bool _PrintWalletChargeBill = true;
            /// <summary>
            /// 钱包充值单是否打印小票
            /// </summary>
            public bool PrintWalletChargeBill { get { return _PrintWalletChargeBill; } }

            private bool _PrintConsumeChargeBill = true;
            /// <summary>
            /// 消费充值单是否打印小票
            /// </summary>
            public bool PrintConsumeChargeBill { get { return _PrintConsumeChargeBill; } }

            private bool _NotifyMemberWhenCharged=true;
            /// <summary>
            /// 充值后是否短信提醒会员
            /// </summary>
            public bool NotifyMemberWhenCharged { get { return _NotifyMemberWhenCharged; } }

            private bool _NotifyMemberWhenWithdrawed = true;
            /// <summary>
            /// 退款后是否短信提醒会员
            /// </summary>
            public bool NotifyMemberWhenWithdrawed { get { return _NotifyMemberWhenWithdrawed; } }

            private bool _NotifyMemberWhenConsumed = true;
            /// <summary>
            /// 消费后是否短信提醒会员
            /// </summary>
            public bool NotifyMemberWhenConsumed { get { return _NotifyMemberWhenConsumed; } }

            /// <summary>
            /// The default 5 is replaced by the ITEM_COUNT_PERBILL row; no check here keeps the
            /// loaded number positive.
            /// </summary>
            private int _Item_Count_PerBill = 5;
            /// <summary>
            /// 每张收费项目单、赠品单明细项目数量
            /// </summary>
            public int Item_Count_PerBill { get { return _Item_Count_PerBill; } }

            private string _Bill_Custom_Info;
            /// <summary>
            /// 订单自定义信息
            /// </summary>
            public string Bill_Custom_Info { get { return _Bill_Custom_Info; } }


            /// <summary>
            /// 加载业务配置信息
            /// </summary>
            /// <param name="config">业务配置实体类对象</param>
            /// <param name="errorMsg">错误提示</param>
            public static bool Load(out BizConfig config, out string errorMsg)
            {
                // Both outs are set first so they are defined on every path; on failure errorMsg
                // carries the exception text and config may still point at a partly filled object.
                config = null;
                errorMsg = null;
                try
                {
                    config = new BizConfig();

                    // The whole table is read in one query, and each setting is then picked from
                    // it in memory.
                    DataTable dtbConfig = BizConfig.GetConfigItemDataList();
                    // Flags are true only for exactly "1": for example "1" gives true, while "0",
                    // "true" and "" all give false.
                    config._System_IsInstalled = (SystemConfig.BizConfig.GetConfigValue(dtbConfig, "SYSTEM_ISINSTALLED").ToString() == "1" ? true : false);
                    config._MyCenter_Enabled = (SystemConfig.BizConfig.GetConfigValue(dtbConfig, "MYCENTER_ENABLED").ToString() == "1" ? true : false);
                    config._MyCenter_Mobile_Banner = (SystemConfig.BizConfig.GetConfigValue(dtbConfig, "MYCENTER_MOBILE_BANNER").ToString());
                    config._MyCenter_Mobile_Banner_Link = (SystemConfig.BizConfig.GetConfigValue(dtbConfig, "MYCENTER_MOBILE_BANNER_LINK").ToString());
                    config._CompanyName = (SystemConfig.BizConfig.GetConfigValue(dtbConfig, "COMPANY_NAME").ToString());
                    config._CompanyPhone = (SystemConfig.BizConfig.GetConfigValue(dtbConfig, "COMPANY_PHONE").ToString());
                    config._CompanyAddress = (SystemConfig.BizConfig.GetConfigValue(dtbConfig, "COMPANY_ADDRESS").ToString());
                    // int.Parse uses the current culture and throws on empty or non-numeric text;
                    // the catch below then makes Load return false, after which SystemConfig.Load
                    // throws.
                    config._Point_XS_Consume_Donate = int.Parse(BizConfig.GetConfigValue(dtbConfig, "POINT_XS_CONSUME_DONATE"));
                    config._Point_XS_Equal_Money = int.Parse(BizConfig.GetConfigValue(dtbConfig, "POINT_XS_EQUAL_MONEY"));
                    config._ChargeItem_Apply_StockManage = BizConfig.GetConfigValue(dtbConfig, "CHARGEITEM_APPLY_STOCKMANAGE") == "1" ? true : false;
                    config._Gift_Apply_StockManage = BizConfig.GetConfigValue(dtbConfig, "GIFT_APPLY_STOCKMANAGE") == "1" ? true : false;
                    config._PrintWalletChargeBill = BizConfig.GetConfigValue(dtbConfig, "PRINT_WALLET_CHARGE_BILL") == "1" ? true : false;
                    config._PrintConsumeChargeBill = BizConfig.GetConfigValue(dtbConfig, "PRINT_CONSUME_CHARGE_BILL") == "1" ? true : false;
                    config._NotifyMemberWhenCharged = BizConfig.GetConfigValue(dtbConfig, "NOTIFY_MEMBER_WHEN_CHARGED") == "1" ? true : false;
                    config._NotifyMemberWhenWithdrawed = BizConfig.GetConfigValue(dtbConfig, "NOTIFY_MEMBER_WHEN_WITHDRAWED") == "1" ? true : false;
                    config._NotifyMemberWhenConsumed = BizConfig.GetConfigValue(dtbConfig, "NOTIFY_MEMBER_WHEN_CONSUMED") == "1" ? true : false;
                    config._Item_Count_PerBill = int.Parse(BizConfig.GetConfigValue(dtbConfig, "ITEM_COUNT_PERBILL"));
                    config._Bill_Custom_Info = BizConfig.GetConfigValue(dtbConfig, "BILL_CUSTOM_INFO");


                    return true;
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    return false;
                }
            }

            /// <summary>
            /// Returns the ConfigValue text of the first row whose ConfigKey equals key; every key
            /// Load asks for must therefore exist as a row.
            /// </summary>
            private static string GetConfigValue(DataTable dtbConfigData, string key)
            {
                // The filter expression quotes key directly, so key must not contain a single
                // quote; matching follows the table's CaseSensitive setting.
                DataRow[] drows = dtbConfigData.Select("ConfigKey='" + key + "'");
                // With no matching row, drows[0] throws IndexOutOfRangeException and Load fails;
                // if a key appears more than once, the first match wins. A NULL value comes back
                // as an empty string.
                return drows[0]["ConfigValue"].ToString();
            }


            /// <summary>
            /// 更新某项参数的值至数据库
            /// </summary>
            /// <param name="configKey"></param>
            /// <param name="configValue"></param>
            /// <returns></returns>
            public static bool UpdateConfigItemToDB(string configKey, string configValue)
            {

                try
                {

                    // Parameterised UPDATE of one key; only the database row changes, so a
                    // BizConfig already loaded keeps its old value until Load runs again.
                    string sql = "UPDATE " + DBConfig.Tb_Prefix + "System_Params SET ConfigValue=@ConfigValue WHERE ConfigKey=@ConfigKey";

                    SqlParameter[] spcollection = new SqlParameter[]{
                        SQLHelper.MakeInParam("@ConfigValue",SqlDbType.VarChar,configValue),
                        SQLHelper.MakeInParam("@ConfigKey",SqlDbType.VarChar,configKey)
                     };

                    int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, sql, spcollection);

                    // True when at least one row was updated; an unknown key updates nothing and
                    // gives false rather than an exception.
                    return rowsAffected > 0 ? true : false;
                }
                catch (Exception e)
                {
                    throw new Exception("Config.SystemConfig.UpdateConfigItem(...):" + e.Message);
                }
            }

            /// <summary>
            /// 从数据库获取某项参数的值
            /// </summary>
            /// <param name="configKey"></param>
            /// <returns>成功返回某项参数的值，失败则抛出异常</returns>
            public static string GetConfigItemValueFromDB(string configKey)
            {
                // Starts empty so that a missing row and an empty stored value end in the same
                // not-found error below.
                string configValue = "";

                try
                {
                    SqlParameter[] spcollection ={
							SQLHelper.MakeInParam("@ConfigKey",SqlDbType.VarChar,configKey)
                                       };
                    string sql = "SELECT ConfigValue from " + DBConfig.Tb_Prefix + "System_Params WHERE ConfigKey=@ConfigKey";
                    SqlDataReader dreader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sql, spcollection);
                    // Only the first row is read; any other rows with the same key are ignored.
                    if (dreader.Read())
                    {
                        configValue = dreader["ConfigValue"].ToString();
                    }
                    dreader.Close();

                    // Empty covers a missing row, a NULL value and a stored empty string; all
                    // three throw, and the catch below wraps that message again with its own
                    // prefix.
                    if (String.IsNullOrEmpty(configValue))
                    {
                        throw new Exception("未能找到参数“" + configKey + "”的值！");
                    }
                    return configValue;
                }
                catch (Exception e)
                {
                    throw new Exception("Config.SystemConfig.GetConfigItemValue(...):" + e.Message);
                }
            }

            /// <summary>
            /// 获取参数信息
            /// </summary>
            /// <returns></returns>
            public static DataTable GetConfigItemDataList()
            {
                try
                {
                    // Returns every row and column of System_Params; BizConfig.Load relies on the
                    // ConfigKey and ConfigValue columns being present.
                    string sql = "SELECT * from " + DBConfig.Tb_Prefix + "System_Params";
                    return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
                }
                catch (Exception e)
                {
                    throw new Exception("Config.SystemConfig.GetConfigItemDataList(...):" + e.Message);
                }
            }

        }

        /// <summary>
        /// Application配置
        /// </summary>
        public class AppConfig
        {
            /// <summary>
            /// Only setting of this part; Load sets it to "1".
            /// </summary>
            public string Prop1
            {
                get;
                set;
            }

            /// <summary>
            /// 加载Application配置
            /// </summary>
            /// <param name="config">Application配置实体类对象</param>
            /// <param name="errorMsg">错误信息</param>
            /// <returns>加载成功返回true，否则返回false</returns>
            public static bool Load(out AppConfig config, out string errorMsg)
            {
                config = null;
                errorMsg = null;
                try
                {
                    // Nothing is read from a file or the database; the object is built and given a
                    // fixed value, so this returns true unless construction throws.
                    config = new AppConfig();

                    config.Prop1 = "1";

                    return true;
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// 无跨站服务器时的本地配置
        /// </summary>
        public class LocalConfig
        {
            /// <summary>
            /// Only setting of this part; Load sets it to "1".
            /// </summary>
            public string Prop1
            {
                get;
                set;
            }

            /// <summary>
            /// 加载本地配置
            /// </summary>
            /// <param name="config">本地配置实体类对象</param>
            /// <param name="errorMsg">错误信息</param>
            /// <returns>加载成功返回true，否则返回false</returns>
            public static bool Load(out LocalConfig config, out string errorMsg)
            {
                config = null;
                errorMsg = null;
                try
                {
                    // As in AppConfig.Load, only a fixed value is assigned, so success is reported
                    // unless construction throws.
                    config = new LocalConfig();

                    config.Prop1 = "1";

                    return true;
                }
                catch (Exception e)
                {
                    errorMsg = e.Message;
                    return false;
                }
            }

        }
    }
}
