/*
 * Reads and writes shop settings stored as key/value rows. Load fetches every row in one query and
 * builds a BizConfig by looking up each property's key, so a missing key gives an empty string.
 * BizConfig properties have private setters, so a loaded object does not change; a setting is
 * changed with UpdateConfigItemToDB and is seen after the next Load. Writes go one key at a time:
 * an update first, then an insert when no row held the key.
 */
using System;
using System.Data;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Shop.Core.Config
{
    /// <summary>
    /// 商城配置（表 va_Shop_System_Params，ConfigKey/ConfigValue），与框架的 SystemConfig 同样组织：
    /// Load 读出 BizConfigInfo；BizConfig 的静态方法读写单个配置项
    /// </summary>
    public partial class SystemConfig
    {
        /// <summary>
        /// Filled by Load; a SystemConfig created directly has it null until it is assigned.
        /// </summary>
        public BizConfig BizConfigInfo { get; set; }

        /// <summary>
        /// Queries the database on every call; nothing is cached here.
        /// </summary>
        public static void Load(out SystemConfig configInfo)
        {
            configInfo = new SystemConfig();
            configInfo.BizConfigInfo = BizConfig.Load(BizConfig.GetConfigItemDataList());
        }

        /// <summary>
        /// 业务配置
        /// </summary>
        public partial class BizConfig
        {
            /// <summary>
            /// Built from Tb_Prefix on each use, giving va_Shop_System_Params.
            /// </summary>
            private static string TableName { get { return DBConfig.Tb_Prefix + "Shop_System_Params"; } }

            /// <summary>当前模板</summary>
            public string Current_Template { get; private set; }
            /// <summary>网站Logo文件</summary>
            public string System_Logo_File { get; private set; }
            /// <summary>微商城二维码图片（/shop/images 下）</summary>
            public string MicroShop_QRCode_Image { get; private set; }
            /// <summary>商品图片小、中、大三种尺寸（宽×高）</summary>
            public string Product_Image_S_Size { get; private set; }
            public string Product_Image_M_Size { get; private set; }
            public string Product_Image_L_Size { get; private set; }
            /// <summary>
            /// True only when the stored value is exactly "1"; any other value, or a missing key,
            /// gives false.
            /// </summary>
            public bool Product_Image_Watermark_Enabled { get; private set; }
            /// <summary>水印类型：1-文本 2-图片</summary>
            public string Product_Image_Watermark_Type { get; private set; }
            public string Product_Image_Watermark_Text { get; private set; }
            public string Product_Image_Watermark_SrcImage { get; private set; }
            /// <summary>
            /// Text size, color, font, position and opacity are kept as raw strings and are not
            /// parsed or checked here.
            /// </summary>
            public string Product_Image_Watermark_TextSize { get; private set; }
            public string Product_Image_Watermark_TextColor { get; private set; }
            public string Product_Image_Watermark_FontFamily { get; private set; }
            public string Product_Image_Watermark_Position { get; private set; }
            public string Product_Image_Watermark_Opacity { get; private set; }
            public string Article_Image_Watermark_SrcImage { get; private set; }

            /// <summary>
            /// Every key is matched exactly and case-sensitively by GetConfigValue; for example, a
            /// row keyed 'current_template' would leave Current_Template empty.
            /// </summary>
            internal static BizConfig Load(DataTable dtbConfigData)
            {
                BizConfig config = new BizConfig();
                config.Current_Template = GetConfigValue(dtbConfigData, "CURRENT_TEMPLATE");
                config.System_Logo_File = GetConfigValue(dtbConfigData, "SYSTEM_LOGO_FILE");
                config.MicroShop_QRCode_Image = GetConfigValue(dtbConfigData, "MICROSHOP_QRCODE_IMAGE");
                config.Product_Image_S_Size = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_S_SIZE");
                config.Product_Image_M_Size = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_M_SIZE");
                config.Product_Image_L_Size = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_L_SIZE");
                config.Product_Image_Watermark_Enabled = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_ENABLED") == "1";
                config.Product_Image_Watermark_Type = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_TYPE");
                config.Product_Image_Watermark_Text = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_TEXT");
                config.Product_Image_Watermark_SrcImage = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_SRCIMAGE");
                config.Product_Image_Watermark_TextSize = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_TEXTSIZE");
                config.Product_Image_Watermark_TextColor = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_TEXTCOLOR");
                config.Product_Image_Watermark_FontFamily = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_FONTFAMILY");
                config.Product_Image_Watermark_Position = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_POSITION");
                config.Product_Image_Watermark_Opacity = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_OPACITY");
                config.Article_Image_Watermark_SrcImage = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_SRCIMAGE");
                return config;
            }

            /// <summary>
            /// Scans all rows for each key, so Load makes one pass per property; with a duplicated
            /// key the first row wins, and a DBNull value becomes an empty string through ToString.
            /// </summary>
            private static string GetConfigValue(DataTable dtbConfigData, string configKey)
            {
                foreach (DataRow dr in dtbConfigData.Rows)
                    if (dr["ConfigKey"].ToString() == configKey) return dr["ConfigValue"].ToString();
                return string.Empty;
            }

            /// <summary>
            /// 写入一个配置项（没有时添加）
            /// </summary>
            public static bool UpdateConfigItemToDB(string configKey, string configValue)
            {
                // The update counts matched rows, so a key that already holds the same value still
                // returns n > 0 and no insert follows; a null value is stored as an empty string.
                int n = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text,
                    "UPDATE " + TableName + " SET ConfigValue=@ConfigValue WHERE ConfigKey=@ConfigKey",
                    SQLHelper.MakeInParam("@ConfigValue", SqlDbType.NVarChar, configValue ?? ""),
                    SQLHelper.MakeInParam("@ConfigKey", SqlDbType.NVarChar, configKey));
                if (n > 0) return true;
                // Inserts only when no row held the key; the update and the insert are separate
                // statements, not one transaction.
                return SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text,
                    "INSERT INTO " + TableName + "(ConfigKey,ConfigValue) VALUES(@ConfigKey,@ConfigValue)",
                    SQLHelper.MakeInParam("@ConfigValue", SqlDbType.NVarChar, configValue ?? ""),
                    SQLHelper.MakeInParam("@ConfigKey", SqlDbType.NVarChar, configKey)) > 0;
            }

            /// <summary>
            /// 全部配置项（ConfigKey、ConfigValue）
            /// </summary>
            public static DataTable GetConfigItemDataList()
            {
                // Returns the first table of the result; with no rows, Load gets empty strings for
                // every property and false for the watermark flag.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text,
                    "SELECT ConfigKey,ConfigValue FROM " + TableName).Tables[0];
            }
        }
    }
}
