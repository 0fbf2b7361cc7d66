/*
 * Reads the database version and connection string from an XML file at the web site root. The
 * parsed values are cached in the ASP.NET cache with a dependency on that file, so an edit to it
 * forces a fresh read on the next access. Each access to DBVersion or ConnectionString runs the
 * load and copies both values into shared static fields before returning one of them. The
 * object-name prefix properties are fixed strings, all "va_", and the DBVersion class holds
 * version name constants.
 */
using System;
using System.Xml;
using System.Web;

namespace PRINENOR.FX.Core.Config
{
    /// <summary>
    /// 数据库配置信息类。
    /// </summary>
    public class DBConfigInfo
    {
        /// <summary>
        /// 数据库版本。
        /// </summary>
        public string DBVersion { get; set; }

        /// <summary>
        /// 数据库连接字符串。
        /// </summary>
        public string ConnnectionString { get; set; }
    }

    /// <summary>
    /// 数据库配置。
    /// </summary>
    public class DBConfig
    {
        #region 字段...
        /// <summary>
        /// Shared by all threads and overwritten on every property read, so they hold whatever the
        /// most recent load returned.
        /// </summary>
        private static string _DBVersion;
        private static string _ConnectionString;
        #endregion

        #region 属性...

        /// <summary>
        /// 数据库版本。
        /// </summary>
        public static string DBVersion
        {
            get
            {
                // Needs HttpContext.Current, so reading this outside a web request fails with a
                // NullReferenceException inside LoadDBConfig.
                LoadDBConfig(out _DBVersion, out _ConnectionString);
                return DBConfig._DBVersion;
            }
        }

        /// <summary>
        /// 数据库连接字符串。
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                LoadDBConfig(out _DBVersion, out _ConnectionString);
                return DBConfig._ConnectionString;
            }
        }

        /// <summary>
        /// 表名前缀。
        /// </summary>
        public static string Tb_Prefix
        {
            get
            {
                // Constant rather than read from the file; tables are named as this prefix plus a
                // base name, e.g. "va_User_Custom_TopestMenus".
                return "va_";
            }
        }

        /// <summary>
        /// 视图名前缀。
        /// </summary>
        public static string View_Prefix
        {
            get
            {
                return "va_";
            }
        }

        /// <summary>
        /// 函数名前缀。
        /// </summary>
        public static string Function_Prefix
        {
            get
            {
                return "va_";
            }
        }

        /// <summary>
        /// 存储过程名前缀。
        /// </summary>
        public static string Sp_Prefix
        {
            get
            {
                return "va_";
            }
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// .config配置文件中加载数据源配置信息。
        /// </summary>
        /// <param name="DBVersion">数据库版本。</param>
        /// <param name="connectionString">数据库连接字符串。</param>
        private static void LoadDBConfig(
            out string DBVersion, out string connectionString)
        {
            DBConfigInfo info = null;
            HttpContext context = HttpContext.Current;
            string cacheKey = "ValnonorMemberDBConfig";

            // A cache hit skips all file access; the entry lasts until the file changes or the
            // cache drops it, after which the next read parses the file again.
            if (context.Cache[cacheKey] != null)
            {
                info = (DBConfigInfo)context.Cache[cacheKey];
            }
            else
            {
                info = new DBConfigInfo();
                // The leading "/" maps from the site root, so the same file is found whichever
                // page makes the request.
                string configPath = HttpContext.Current.Server.MapPath("/yingsmember.config");
                XmlDocument doc = new XmlDocument();
                // With no resolver set, loading does not fetch external DTDs or entities that the
                // file refers to.
                doc.XmlResolver = null;
                doc.Load(configPath);

                string xPath = string.Empty;
                XmlNode node = null;
                XmlNodeList lst = null;

                xPath = "//configuration";
                node = doc.SelectSingleNode(xPath);
                if (node == null)
                {
                    throw new Exception("未能读取到//configuration节点！");
                }

                lst = node.ChildNodes;
                // An empty configuration element is an error rather than an empty result, so a
                // blank configuration is never cached.
                if (lst.Count <= 0)
                {
                    throw new Exception("configuration节点下无配置信息！");
                }
                string nodeName;
                string val;
                foreach (XmlNode xmlNode in lst)
                {
                    // Names are compared lower-cased, so "DBVersion" and "dbversion" both match;
                    // values are trimmed, a repeated element overwrites the earlier one, and a
                    // missing one leaves its value null.
                    nodeName = xmlNode.Name.ToLower();
                    val = xmlNode.InnerText.Trim();
                    if (nodeName == "dbversion")
                    {
                        info.DBVersion = val;
                    }
                    else if (nodeName == "dbconnectionstring")
                    {
                        info.ConnnectionString = val;
                    }
                }

                string fileName = configPath;
                // The dependency is on the file path, so saving the file removes the cached entry.
                context.Cache.Insert(cacheKey, info, new System.Web.Caching.CacheDependency(fileName));
            }

            DBVersion = info.DBVersion;
            connectionString = info.ConnnectionString;
        }
        #endregion
    }

    /// <summary>
    /// 数据库版本。
    /// </summary>
    public class DBVersion
    {
        /// <summary>
        /// Sql Server 2000。
        /// </summary>
        public const string SQL2000 = "SQL2000";

        /// <summary>
        /// Sql Server 2005。
        /// </summary>
        public const string SQL2005 = "SQL2005";

        /// <summary>
        /// Sql Server 2008。
        /// </summary>
        public const string SQL2008 = "SQL2008";

        /// <summary>
        /// Sql Server 2012。
        /// </summary>
        public const string SQL2012 = "SQL2012";
    }
}
