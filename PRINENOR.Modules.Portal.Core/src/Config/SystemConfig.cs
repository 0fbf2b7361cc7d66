/*
 * Loads the portal's business settings from a key/value parameter table into a BizConfig held by a
 * SystemConfig. SystemConfig.Load makes a new instance and calls BizConfig.Load, which reads the
 * whole table once through GetConfigItemDataList and then picks each key out of it in memory with
 * GetConfigValue. A missing key or a database error makes BizConfig.Load return false with the
 * message, and SystemConfig.Load turns that into an exception. UpdateConfigItemToDB writes one
 * value back to the table but does not touch any loaded object, so a loaded BizConfig keeps the
 * old value until Load runs again. The BizConfig setters are private, so its values change only by
 * loading a new one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Portal.Core.Config
{
    /// <summary>
    /// 门户系统配置（参数表 va_Portal_System_Params：ConfigKey / ConfigValue）
    /// </summary>
    public class SystemConfig
    {
        /// <summary>
        /// 加载门户系统配置
        /// </summary>
        /// <param name="configInfo">门户系统配置</param>
        public static void Load(ref SystemConfig configInfo)
        {
            // The caller's ref variable is replaced at once, so even when the exception below is
            // thrown it already points to this new instance, whose BizConfigInfo stays null.
            configInfo = new SystemConfig();
            string errorMsg = null;
            BizConfig bizConfigInfo = null;
            // BizConfig.Load may return a partly filled object on failure, so it is kept only when
            // the call returns true.
            if (BizConfig.Load(out bizConfigInfo, out errorMsg))
            {
                configInfo.BizConfigInfo = bizConfigInfo;
            }
            else
            {
                // Only the message text of the failure is carried over; the exception that caused
                // it is not attached as an inner exception.
                throw new Exception("加载Portal.SystemConfig.BizConfig失败：" + errorMsg);
            }
        }

        /// <summary>
        /// Holds the settings read by Load; it is null on an instance whose load failed.
        /// </summary>
        public BizConfig BizConfigInfo { get; set; }

        /// <summary>
        /// 门户业务配置
        /// </summary>
        public class BizConfig
        {
            /// <summary>门户SEO关键词</summary>
            public string Portal_SEO_Keywords { get; private set; }

            /// <summary>门户SEO描述</summary>
            public string Portal_SEO_Description { get; private set; }

            /// <summary>门户网站的LOGO图片</summary>
            public string System_Logo_File { get; private set; }

            /// <summary>门户网站当前使用的模板</summary>
            public string Current_Template { get; private set; }

            /// <summary>微网站二维码图片</summary>
            public string MicroSite_QRCode_Image { get; private set; }

            /// <summary>文章小图尺寸（宽×高）</summary>
            public string Article_Image_S_Size { get; private set; }

            /// <summary>文章中图尺寸（宽×高）</summary>
            public string Article_Image_M_Size { get; private set; }

            /// <summary>文章大图尺寸（宽×高）</summary>
            public string Article_Image_L_Size { get; private set; }

            /// <summary>文章图片是否加水印</summary>
            public bool Article_Image_Watermark_Enabled { get; private set; }

            /// <summary>水印类型（1文字 2图片）</summary>
            public string Article_Image_Watermark_Type { get; private set; }

            /// <summary>水印文字</summary>
            public string Article_Image_Watermark_Text { get; private set; }

            /// <summary>水印图片</summary>
            public string Article_Image_Watermark_SrcImage { get; private set; }

            /// <summary>水印文字大小</summary>
            public string Article_Image_Watermark_TextSize { get; private set; }

            /// <summary>水印文字颜色</summary>
            public string Article_Image_Watermark_TextColor { get; private set; }

            /// <summary>水印文字字体</summary>
            public string Article_Image_Watermark_FontFamily { get; private set; }

            /// <summary>水印位置</summary>
            public string Article_Image_Watermark_Position { get; private set; }

            /// <summary>水印透明度</summary>
            public string Article_Image_Watermark_Opacity { get; private set; }

            /// <summary>商品小图尺寸（宽×高）</summary>
            public string Product_Image_S_Size { get; private set; }

            /// <summary>商品中图尺寸（宽×高）</summary>
            public string Product_Image_M_Size { get; private set; }

            /// <summary>商品大图尺寸（宽×高）</summary>
            public string Product_Image_L_Size { get; private set; }

            /// <summary>商品图片是否加水印</summary>
            public bool Product_Image_Watermark_Enabled { get; private set; }

            /// <summary>水印类型（1文字 2图片）</summary>
            public string Product_Image_Watermark_Type { get; private set; }

            /// <summary>水印文字</summary>
            public string Product_Image_Watermark_Text { get; private set; }

            /// <summary>水印图片</summary>
            public string Product_Image_Watermark_SrcImage { get; private set; }

            /// <summary>水印文字大小</summary>
            public string Product_Image_Watermark_TextSize { get; private set; }

            /// <summary>水印文字颜色</summary>
            public string Product_Image_Watermark_TextColor { get; private set; }

            /// <summary>水印文字字体</summary>
            public string Product_Image_Watermark_FontFamily { get; private set; }

            /// <summary>水印位置</summary>
            public string Product_Image_Watermark_Position { get; private set; }

            /// <summary>水印透明度</summary>
            public string Product_Image_Watermark_Opacity { get; private set; }

            /// <summary>
            /// 获取指定键的配置项值（键不存在时抛出异常）
            /// </summary>
            private static string GetConfigValue(DataTable dtbConfigData, string key)
            {
                // The key goes into a DataTable filter, so "CURRENT_TEMPLATE" becomes
                // ConfigKey='CURRENT_TEMPLATE'. With no match, indexing [0] throws, and Load
                // catches that as a failure. With several matching rows the first is used. A
                // database null in ConfigValue turns into an empty string through ToString.
                return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
            }

            /// <summary>
            /// 把配置信息加载到BizConfig对象中
            /// </summary>
            public static bool Load(out BizConfig config, out string errorMsg)
            {
                config = null;
                errorMsg = null;
                try
                {
                    // The object is made before the reads, so when a later key fails, config is
                    // still a non-null object holding only the keys read before that point.
                    config = new BizConfig();
                    // A single query loads every parameter row, and each key below is filtered
                    // from this in-memory table.
                    DataTable dtbConfigData = GetConfigItemDataList();
                    // The keys are read in this order, and the first one that is missing stops the
                    // whole load.
                    config.Portal_SEO_Keywords = GetConfigValue(dtbConfigData, "PORTAL_SEO_KEYWORDS");
                    config.Portal_SEO_Description = GetConfigValue(dtbConfigData, "PORTAL_SEO_DESCRIPTION");
                    config.System_Logo_File = GetConfigValue(dtbConfigData, "SYSTEM_LOGO_FILE");
                    config.Current_Template = GetConfigValue(dtbConfigData, "CURRENT_TEMPLATE");
                    config.MicroSite_QRCode_Image = GetConfigValue(dtbConfigData, "MICROSITE_QRCODE_IMAGE");
                    config.Article_Image_S_Size = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_S_SIZE");
                    config.Article_Image_M_Size = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_M_SIZE");
                    config.Article_Image_L_Size = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_L_SIZE");
                    // Only the exact text "1" turns watermarking on; "true", " 1", "0" or an empty
                    // value all give false.
                    config.Article_Image_Watermark_Enabled = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_ENABLED") == "1";
                    // Type, sizes, colours, positions and opacity are kept as raw strings; nothing
                    // here checks or parses them.
                    config.Article_Image_Watermark_Type = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_TYPE");
                    config.Article_Image_Watermark_Text = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_TEXT");
                    config.Article_Image_Watermark_SrcImage = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_SRCIMAGE");
                    config.Article_Image_Watermark_TextSize = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_TEXTSIZE");
                    config.Article_Image_Watermark_TextColor = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_TEXTCOLOR");
                    config.Article_Image_Watermark_FontFamily = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_FONTFAMILY");
                    config.Article_Image_Watermark_Position = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_POSITION");
                    config.Article_Image_Watermark_Opacity = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_OPACITY");
                    config.Product_Image_S_Size = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_S_SIZE");
                    config.Product_Image_M_Size = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_M_SIZE");
                    config.Product_Image_L_Size = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_L_SIZE");
                    // Product watermarking follows the same rule as articles: only the exact text
                    // "1" means enabled.
                    config.Product_Image_Watermark_Enabled = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_ENABLED") == "1";
                    config.Product_Image_Watermark_Type = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_TYPE");
                    config.Product_Image_Watermark_Text = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_TEXT");
                    config.Product_Image_Watermark_SrcImage = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_SRCIMAGE");
                    config.Product_Image_Watermark_TextSize = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_TEXTSIZE");
                    config.Product_Image_Watermark_TextColor = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_TEXTCOLOR");
                    config.Product_Image_Watermark_FontFamily = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_FONTFAMILY");
                    config.Product_Image_Watermark_Position = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_POSITION");
                    config.Product_Image_Watermark_Opacity = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_OPACITY");
                    // True is reached only after every key above was found.
                    return true;
                }
                catch (Exception ex)
                {
                    // Any exception, from the query or from a missing key, is reported only by its
                    // message, and its type is lost.
                    errorMsg = ex.Message;
                    return false;
                }
            }

            /// <summary>
            /// 更新配置项到数据库的某一项（没有该键时返回false）
            /// </summary>
            public static bool UpdateConfigItemToDB(string configKey, string configValue)
            {
                try
                {
                    // The key and the value are sent as parameters; only the fixed table prefix is
                    // joined into the SQL text.
                    string sql = "UPDATE " + DBConfig.Tb_Prefix + "System_Params SET ConfigValue=@ConfigValue WHERE ConfigKey=@ConfigKey";
                    SqlParameter[] arrPara =
                    {
                        SQLHelper.MakeInParam("@ConfigValue", SqlDbType.VarChar, configValue),
                        SQLHelper.MakeInParam("@ConfigKey", SqlDbType.VarChar, configKey)
                    };
                    // ExecuteNonQuery returns the number of rows changed. An unknown key changes
                    // none and no row is added, while several rows with the same key are all
                    // updated and still give true.
                    return SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, sql, arrPara) > 0;
                }
                catch (Exception ex)
                {
                    // Unlike BizConfig.Load, errors here are thrown rather than returned, with the
                    // method name put before the message.
                    throw new Exception("Portal.Config.SystemConfig.UpdateConfigItemToDB(...):" + ex.Message);
                }
            }

            /// <summary>
            /// 获取门户参数表的所有数据
            /// </summary>
            public static DataTable GetConfigItemDataList()
            {
                try
                {
                    // Every column is read, but GetConfigValue uses only ConfigKey and
                    // ConfigValue.
                    string sql = "SELECT * from " + DBConfig.Tb_Prefix + "System_Params";
                    // Only the first result table of the dataset is returned.
                    return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
                }
                catch (Exception ex)
                {
                    throw new Exception("Portal.Config.SystemConfig.GetConfigItemDataList(...):" + ex.Message);
                }
            }
        }
    }
}
