/*
 * Holds application-wide settings as static members: product identity and licence tier strings,
 * fixed limits, vendor contact constants, a run-mode flag and company names. Company names fall
 * back to a database lookup whenever nothing has been set on them.
 */
namespace PRINENOR.FX.Core
{
    /// <summary>
    /// 系统信息
    /// </summary>
    public class SystemInfo
    {


        /// <summary>
        /// 软件信息
        /// </summary>
        public class SoftInfo
        {

            // 系统名称
            public static string SoftName;

            /// <summary>
            /// 软件版本,注意版本号对本系统非常重要，修改时请通知所有下属员工同时更新到最新版本
            /// </summary>
            public const string SoftVesion = "5.5.2";  // 必须遵循：主版本号.副版本号.软件发布更新号

            /// <summary>
            /// 软件类型：主机版：0 网络版：1 系统类型：只在登录页面提示，而且先本地授权确定授权类型再从服务器端验证
            /// </summary>
            public static string SoftType = string.Empty;

            /// <summary>
            /// 软件级别：专业版：0  企业版：1  高级企业版：2  系统级别：只在登录页面提示，而且先本地授权确定授权类型再从服务器端验证
            /// </summary>
            public static string SoftLevel = string.Empty;

            /// <summary>
            /// 软件授权类型：标准授权：0  功能授权：1  进销存授权：2  系统授权类型：只在登录页面提示，而且先本地授权确定授权类型再从服务器端验证
            /// </summary>
            public static string SoftLicenseType = string.Empty;
                        

            /// <summary>
            /// 客户ID号，注意客户ID对连接服务器非常重要
            /// </summary>
            public const string CustomerID = "00000001";

            /// <summary>
            /// Runs once, before first access to any non-const SoftInfo member, and after the field
            /// initializers, so SoftType reads "1" rather than the empty string on first use.
            /// </summary>
            static SoftInfo()
            {
                SoftName = "示例会员通";
                SoftType = "1";
                SoftLevel = "5";
                SoftLicenseType = "2";
            }

            /// <summary>
            /// 系统限制最大会员数，它可以授权过程中由系统自动将其设置为授权的最大会员数
            /// </summary>
            public static int LimitMaxMemberCount
            {
                get
                {
                    // A fixed 100 is returned on every read; nothing in this class changes it.
                    return 100;
                }

            }
            

            /// <summary>
            /// 系统限制最大门店数
            /// </summary>
            public static int LimitMaxShopCount
            {
                get
                {
                    // Likewise fixed, at 1, the same value VerifySystemAuthorizationCode uses as
                    // its default shop count.
                    return 1;
                }
            }

            public static string SoftTypeName
            {
                get
                {
                    // The name is looked up from the current SoftType string on every read, so
                    // assigning SoftType changes the name returned.
                    return BizComponents.CommonEntities.Enums.SoftType.GetSoftTypeName(SoftType);
                }
            }

            public static string SoftLevelName
            {
                get
                {
                    return BizComponents.CommonEntities.Enums.SoftLevel.GetSoftLevelName(SoftLevel);
                }
            }

            public static string SoftLicenseTypeName
            {
                get
                {
                    return BizComponents.CommonEntities.Enums.SoftLicenseType.GetLicenseTypeName(SoftLicenseType);
                }
            }

        }

        /// <summary>
        /// 软件开发者信息，请不要随意改动
        /// </summary>
        public class SupportInfo
        {
            public const string WebSite = "http://member.samplesoft.example";
            public const string Contact_QQ = "100000001";
            public const string Contact_Email = "support@samplesoft.example";
            public const string Company = "示例软件";
            public const string CompanyWebSite = "http://www.samplesoft.example";

        }


        public class RunMode
        {
            /// <summary>
            /// A static field rather than a const, so the mode can be switched at run time; it
            /// starts as "Released".
            /// </summary>
            public static string CurrentRunMode = RunMode.Released;
            public const string Released = "Released";
            public const string Developing = "Developing";
        }

        /// <summary>
        /// 系统提供公司信息（冠名方）
        /// </summary>
        private static string _CompanyName;
        /// <summary>
        /// 公司名称
        /// </summary>
        public static string CompanyName 
        {
            get
            {
                // The database value is returned but not stored in _CompanyName, so every read
                // repeats the lookup until a non-empty name is set; setting null or an empty
                // string brings the lookup back.
                if (string.IsNullOrEmpty(_CompanyName))
                {
                    return Config.SystemConfig.BizConfig.GetConfigItemValueFromDB("COMPANY_NAME");
                }
                return _CompanyName;
            }
            set
            {
                _CompanyName = value;
            }
        }

        private static string _CompanyShortName;
        /// <summary>
        /// 公司简称
        /// </summary>
        public static string CompanyShortName
        {
            get
            {
                // Same fallback as CompanyName, using the COMPANY_SHORT_NAME key.
                if (string.IsNullOrEmpty(_CompanyShortName))
                {
                    return Config.SystemConfig.BizConfig.GetConfigItemValueFromDB("COMPANY_SHORT_NAME");
                }
                return _CompanyShortName;
            }
            set
            {
                _CompanyShortName = value;
            }
        }

    }
}
