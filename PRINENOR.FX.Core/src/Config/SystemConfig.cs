/*
 * Builds the application's configuration from three parts: business settings read from the
 * database, plus application and local settings that are filled with fixed values. BizConfig reads
 * every row of the System_Params table (name prefixed by DBConfig.Tb_Prefix) into a DataTable
 * once, then picks each key's value, turning the exact text "1" into true and parsing the numeric
 * keys. BizConfig2 does the same for three text entries in System_Params2. Each loader returns a
 * bool and an error message, and SystemConfig.Load turns the first false into an exception. The
 * single-item read and update methods go straight to the database and never touch a loaded object,
 * so the settings must be loaded again to see a change.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;

namespace PRINENOR.FX.Core.Config
{
    /// <summary>
    /// 系统配置信息
    /// </summary>
    public class SystemConfig
    {

        /// <summary>
        /// Builds the aggregate in a fixed order: BizConfig first, which is the only part here that
        /// reads the database, then AppConfig, then LocalConfig. Each part reports failure through
        /// its bool result and message. This method turns the first failure into an Exception whose
        /// text names the failing part followed by that message, so the later parts are never
        /// loaded. BizConfig2 is not part of this aggregate and is loaded only through its own
        /// Load.
        /// </summary>
        public static void Load(out SystemConfig configInfo)
        {
            // Assigned before any loading so the out parameter is set on every path. If a part
            // fails, the parts loaded earlier stay filled on this object and the later properties
            // stay null.
            configInfo = new SystemConfig();

            // Shared by the three loaders. Each Load resets it to null first and fills it only on
            // failure, so the message used in a throw always comes from the part that just failed.
            string errMsg = null;

            //从数据库中加载BizConfig数据
            BizConfig bizConfig = null;
            // BizConfig.Load catches its own exceptions, including database errors, missing keys
            // and parse errors, and reports them here as false plus a message instead of throwing.
            if (BizConfig.Load(out bizConfig, out errMsg))
            {
                // Assigned only on success. The object a failed BizConfig.Load hands back, which
                // may be partly filled, is never stored.
                configInfo.BizConfigInfo = bizConfig;
            }
            else
            {
                // The new exception carries only the text of the caught exception's Message,
                // appended after this label. The inner exception and its stack are not attached.
                throw new Exception("加载SystemConfig.BizConfig失败：" + errMsg);
            }

            // Initialized to null only to keep the local definitely assigned. The out argument
            // overwrites it on the next line.
            AppConfig appConfig = null;
            // AppConfig.Load reads no external source. It can only fail if creating the object
            // throws.
            if (AppConfig.Load(out appConfig, out errMsg))
            {
                configInfo.AppConfigInfo = appConfig;
            }
            else
            {
                // The label names the AppConfig part, so an error can be traced to the loader that
                // raised it.
                throw new Exception("加载SystemConfig.AppConfig失败：" + errMsg);
            }

            LocalConfig localConfig = null;
            // LocalConfig.Load, like AppConfig.Load, sets a fixed value and reads nothing
            // external.
            if (LocalConfig.Load(out localConfig, out errMsg))
            {
                configInfo.LocalConfigInfo = localConfig;
            }
            else
            {
                // The last part to load. Reaching the end of the method means all three properties
                // are non-null.
                throw new Exception("加载SystemConfig.LocalConfig失败：" + errMsg);
            }
        }
        /// <summary>
        /// Set only by Load above. A SystemConfig created with new and never passed through Load
        /// has all three properties null.
        /// </summary>
        public BizConfig BizConfigInfo { get; set; }
        /// <summary>
        /// Public setters, so code outside Load can replace a part after loading. Nothing here
        /// reloads it.
        /// </summary>
        public AppConfig AppConfigInfo { get; set; }
        /// <summary>
        /// Filled last by Load. It is the first property to stay null if an earlier part fails.
        /// </summary>
        public LocalConfig LocalConfigInfo { get; set; }

        /// <summary>
        /// 业务配置
        /// </summary>
        public class BizConfig
        {
            #region ConfigKey

            /// <summary>
            /// Each constant equals a ConfigKey column value in System_Params. Load spells these
            /// keys as string literals rather than using the constants, so renaming or editing a
            /// constant does not change what Load reads. Keep both in step with the table rows.
            /// </summary>
            public class ConfigKey
            {
                // 系统安装后，设置为 true
                public const string SYSTEM_ISINSTALLED = "SYSTEM_ISINSTALLED";
                // 是否启用会员中心功能
                public const string MYCENTER_ENABLED = "MYCENTER_ENABLED";
                // 会员中心的Banner图片
                public const string MYCENTER_BANNER = "MYCENTER_BANNER";
                // 会员中心的Banner图的链接地址
                public const string MYCENTER_BANNER_LINK = "MYCENTER_BANNER_LINK";
                // 手机会员中心的Banner图片
                public const string MYCENTER_MOBILE_BANNER = "MYCENTER_MOBILE_BANNER";
                // 手机会员中心的Banner图的链接地址
                public const string MYCENTER_MOBILE_BANNER_LINK = "MYCENTER_MOBILE_BANNER_LINK";
                // 企业名称
                public const string COMPANY_NAME = "COMPANY_NAME";
                // 企业简称
                public const string COMPANY_SHORT_NAME = "COMPANY_SHORT_NAME";
                // 企业电话
                public const string COMPANY_PHONE = "COMPANY_PHONE";
                // 企业地址 - 省
                public const string COMPANY_ADDR_PROVINCE = "COMPANY_ADDR_PROVINCE";
                // 企业地址 - 市
                public const string COMPANY_ADDR_CITY = "COMPANY_ADDR_CITY";
                // 企业地址 - 区（县）
                public const string COMPANY_ADDR_DISTRICT = "COMPANY_ADDR_DISTRICT";
                // 企业地址 - 街道
                public const string COMPANY_ADDR_STREET = "COMPANY_ADDR_STREET";
                // 企业Email
                public const string COMPANY_EMAIL = "COMPANY_EMAIL";
                // 存放 "商品库存初始化状态" 的值 [N 表示未初始化，Y 表示已初始化完成]
                public const string GOODS_STOCKINIT_STATUS = "GOODS_STOCKINIT_STATUS";
                // 存放 "积分兑换礼品初始化状态" 的值 [N 表示未初始化，Y 表示已初始化完成]
                public const string GIFT_STOCKINIT_STATUS = "GIFT_STOCKINIT_STATUS";
                // 单笔消费赠送积分数 [1~100]
                public const string POINT_XS_CONSUME_DONATE = "POINT_XS_CONSUME_DONATE";
                // 1积分换人民币（元）
                public const string POINT_XS_EQUAL_MONEY = "POINT_XS_EQUAL_MONEY";
                // 收费项目是否启用库存管理
                public const string CHARGEITEM_APPLY_STOCKMANAGE = "CHARGEITEM_APPLY_STOCKMANAGE";
                // 礼品是否启用库存管理
                public const string GIFT_APPLY_STOCKMANAGE = "GIFT_APPLY_STOCKMANAGE";
                // 打印储值单据开关
                public const string PRINT_WALLET_CHARGE_BILL = "PRINT_WALLET_CHARGE_BILL";
                // 打印消费单据开关
                public const string PRINT_CONSUME_CHARGE_BILL = "PRINT_CONSUME_CHARGE_BILL";
                // 消费后是否发送短信提醒会员
                public const string NOTIFY_MEMBER_WHEN_CHARGED = "NOTIFY_MEMBER_WHEN_CHARGED";
                // 会员提现后是否发送短信提醒会员
                public const string NOTIFY_MEMBER_WHEN_WITHDRAWED = "NOTIFY_MEMBER_WHEN_WITHDRAWED";
                // 会员消费后是否发送短信提醒会员
                public const string NOTIFY_MEMBER_WHEN_CONSUMED = "NOTIFY_MEMBER_WHEN_CONSUMED";
                // 消费时间冲正规则（时长：小时）
                public const string CONSUMECHARGE_CX_TIMELIMIT = "CONSUMECHARGE_CX_TIMELIMIT";
                // 储值时间冲正规则（时长：小时）
                public const string WALLETCHARGE_CX_TIMELIMIT = "WALLETCHARGE_CX_TIMELIMIT";
                // 是否启用IP限制。None 不限制，AllowIP 只允许大陆IP地址以及Config.VISIT_IPLIMIT_LIST中配置的Ip地址，DenyIP 大陆IP地址中除Config.VISIT_IPLIMIT_LIST中的IP以及大陆以外的地址可以访问
                public const string VISIT_LIMIT_BY_IP = "VISIT_LIMIT_BY_IP";
                // 配合[Config.VISIT_LIMIT_BY_IP]得到以下限制规则：[AllowIP]只允许Config.VISIT_IPLIMIT_LIST以及大陆地区的IP地址访问（通常用于允许合作厂商（合作商，如电信）的网络访问本系统）；[DenyIP]拒绝Config.VISIT_IPLIMIT_LIST中的IP地址访问本系统（通常用于非法的访问请求者）
                public const string VISIT_IPLIMIT_MODE = "VISIT_IPLIMIT_MODE";
                // IP限制列表
                public const string VISIT_IPLIMIT_LIST = "VISIT_IPLIMIT_LIST";
                // 每张单据中项目名称个数
                public const string ITEM_COUNT_PERBILL = "ITEM_COUNT_PERBILL";
                
                // 单据自定义信息 [不可编辑]
                public const string BILL_CUSTOM_INFO = "BILL_CUSTOM_INFO";
                // 短信接口ID [不可编辑]
                public const string SMS_INTERFACE_ID = "SMS_INTERFACE_ID";
                // 是否允许会员注册 [不可编辑]
                public const string MEMBER_REG_ENABLED = "MEMBER_REG_ENABLED";
                // 会员是否可以修改个人信息 [不可编辑]
                public const string MEMBER_CAN_EDITPERSONALINFO = "MEMBER_CAN_EDITPERSONALINFO";
                // 是否允许会员自助提现 [不可编辑]
                public const string MEMBER_WITHDRAW_ENABLED = "MEMBER_WITHDRAW_ENABLED";
                // 收费项目的编码生成规则：Auto 系统自动生成，Customer 由客户输入
                public const string ITEMCODE_CREATETYPE = "ITEMCODE_CREATETYPE";
                // 收费项目的编码生成规则：Auto 的数据格式，n：数字，a：字母
                public const string ITEMCODE_DATAFORMAT = "ITEMCODE_DATAFORMAT";
                // 礼品的编码生成规则：Auto 系统自动生成，Customer 由客户输入
                public const string GIFTCODE_CREATETYPE = "GIFTCODE_CREATETYPE";
                // 礼品的编码生成规则：Auto 的数据格式，n：数字，a：字母
                public const string GIFTCODE_DATAFORMAT = "GIFTCODE_DATAFORMAT";
                // 门户网站是否启用
                public const string PORTAL_ENABLED = "PORTAL_ENABLED";
                // 积分商城是否启用
                public const string SHOP_ENABLED = "SHOP_ENABLED";
                // 或会员卡功能是否启用
                public const string MEMBERCARD_ENABLED = "MEMBERCARD_ENABLED";
                // 系统授权认证方式，None 不授权，Local 本地授权，Srv 服务端授权，Both 本地授权与服务端授权
                public const string SYSTEM_AUTH_TYPE = "SYSTEM_AUTH_TYPE";
                // 系统授权码
                public const string SYSTEM_AUTH_CODE = "SYSTEM_AUTH_CODE";
                // 系统启动页面类型 None 关闭门户首页
                public const string SYSTEM_STARTPAGE_TYPE = "SYSTEM_STARTPAGE_TYPE";
                // 系统启动页面URL
                public const string SYSTEM_STARTPAGE_URL = "SYSTEM_STARTPAGE_URL";
                // 会员消费是选择的支付方式
                public const string DEFAULT_PAYTYPE_FOR_MEMBER = "DEFAULT_PAYTYPE_FOR_MEMBER";
                // 散户消费是选择的支付方式
                public const string DEFAULT_PAYTYPE_FOR_FREECUSTOMER = "DEFAULT_PAYTYPE_FOR_FREECUSTOMER";
                // 是否要求会员必须有支付密码
                public const string MUST_CREATE_PASSWORD = "MUST_CREATE_PASSWORD";
                // 储值时是否需要验证支付密码
                public const string VERIFYPASSWORD_WHEN_WALLETCHARGE = "VERIFYPASSWORD_WHEN_WALLETCHARGE";
                // 会员提现时是否需要验证支付密码
                public const string VERIFYPASSWORD_WHEN_WITHDRAW = "VERIFYPASSWORD_WHEN_WITHDRAW";
                // 会员消费时是否需要验证支付密码
                public const string VERIFYPASSWORD_WHEN_CONSUME = "VERIFYPASSWORD_WHEN_CONSUME";
                // 门户网站的LOGO图片（登录后页面左上方）
                public const string SYSTEM_LOGO_FILE = "SYSTEM_LOGO_FILE";
                // 后台导航的窗口数量上限
                public const string MAX_TOPESTWINDOW_COUNT = "MAX_TOPESTWINDOW_COUNT";
                // 会员分佣层级上限
                public const string MEMBER_COMMISSION_MAXLEVEL = "MEMBER_COMMISSION_MAXLEVEL";
                // 是否启用会员分佣
                public const string MEMBER_COMMISSION_ENABLED = "MEMBER_COMMISSION_ENABLED";
                // 是否启用会员验证客户端机器
                public const string DEVICEID_ENABLED = "DEVICEID_ENABLED";
                // 是否启用客户端机器验证码验证
                public const string DEVICEID_CHECK = "DEVICEID_CHECK";
                // 个人技术服务的日期范围
                public const string TECHNICALSERVICE_DATE_RANGE = "TECHNICALSERVICE_DATE_RANGE";
                // 个人技术服务临时时期的提醒信息
                public const string TECHNICALSERVICE_EXPIRING_NOTEMSG = "TECHNICALSERVICE_EXPIRING_NOTEMSG";
                // 个人技术服务过期时的提醒信息
                public const string TECHNICALSERVICE_EXPIRED_NOTEMSG = "TECHNICALSERVICE_EXPIRED_NOTEMSG";
                // 个人技术服务过期时系统的受限值
                public const string TECHNICALSERVICE_EXPIRED_SYSTEMLIMIT = "TECHNICALSERVICE_EXPIRED_SYSTEMLIMIT";
                // 个人技术服务配置密码
                public const string TECHNICALSERVICE_CONFIG_PWD = "TECHNICALSERVICE_CONFIG_PWD";
                // 门户网站的运行模式 Running 正常运行，Maintenance 系统维护
                public const string SYSTEM_RUN_MODE = "SYSTEM_RUN_MODE";
                // 个人系统维护密码（输入该密码然后登录可按系统正常模式运行）
                public const string SYSTEM_MAINTENANCE_PWD = "SYSTEM_MAINTENANCE_PWD";
                // 数据库备份目录 （格式："/a/"，"/a/b/c/"，"/" 分目录符可以为"/"或"\"）
                public const string DATABASE_BACKUP_FOLDER = "DATABASE_BACKUP_FOLDER";
                // 系统申请模式 Simple 简单申请，Standard 标准申请，Full 完整申请
                public const string SYSTEM_APPLY_MODE = "SYSTEM_APPLY_MODE";
                // 系统收费项目录入模式 SystemOnly 只能在本系统中录入，SyncWhenStartSystem 启动系统时从序贝中导入数据，SyncWhenStartSyst'em_2 在启动系统时且在没有导入序贝数据的情况下，也要求在本系统中录入
                public const string CHARGEITEM_INPUT_MODE = "CHARGEITEM_INPUT_MODE";
                // 会员注册协议名称
                public const string MEMBER_AGREEMENT_NAME = "MEMBER_AGREEMENT_NAME";
                // 客户端机器是否启用二维码扫码操作功能
                public const string QRCODESCAN_ENABLED = "QRCODESCAN_ENABLED";

                #endregion
            }

            #region Property

            // 会员账户验证字符串 [不可编辑]
            public string MemberAccountVerificationKey { get { return "YOUR_MEMBER_ACCOUNT_VERIFICATION_KEY"; } }
            // 单据单号前缀 [不可编辑]
            public string NormalBillNo_Prefix { get { return "S"; } }
            /// <summary>
            /// These prefixes are fixed return values and are not read from the table, unlike the
            /// backing-field properties that follow.
            /// </summary>
            public string CXBillNo_Prefix { get { return "T"; } }
            /// <summary>
            /// The charge-item stock bills use R, C and P, the same three letters as the gift stock
            /// bills below, so a bill-number prefix alone does not tell a charge-item bill from a
            /// gift bill.
            /// </summary>
            public string ChargeItemInBillNo_Prefix { get { return "R"; } }
            public string ChargeItemOutBillNo_Prefix { get { return "C"; } }
            public string ChargeItemStocktakingBillNo_Prefix { get { return "P"; } }
            /// <summary>
            /// Shares the letter R with ChargeItemInBillNo_Prefix.
            /// </summary>
            public string GiftInBillNo_Prefix { get { return "R"; } }
            public string GiftOutBillNo_Prefix { get { return "C"; } }
            /// <summary>
            /// Shares the letter P with ChargeItemStocktakingBillNo_Prefix.
            /// </summary>
            public string GiftStocktakingBillNo_Prefix { get { return "P"; } }

            /// <summary>
            /// Field initializers like this one are only defaults for an instance that Load has not
            /// finished. Load overwrites every backing field from the table. If it stops partway,
            /// the fields not yet reached keep their initial values. Most of these properties have
            /// no setter, so outside code cannot change them after loading.
            /// </summary>
            private bool _System_IsInstalled = true;
            public bool System_IsInstalled { get { return _System_IsInstalled; } }

            /// <summary>
            /// Load sets this to true only when the stored text is exactly "1". Any other text,
            /// including "0", "true" or an empty value, gives false.
            /// </summary>
            private bool _MyCenter_Enabled = true;
            public bool MyCenter_Enabled { get { return _MyCenter_Enabled; } }

            /// <summary>
            /// String fields have no initializer, so they are null until Load assigns them. A NULL
            /// in the table becomes "" rather than null.
            /// </summary>
            private string _MyCenter_Banner;
            public string MyCenter_Banner { get { return _MyCenter_Banner; } }

            private string _MyCenter_Banner_Link;
            public string MyCenter_Banner_Link { get { return _MyCenter_Banner_Link; } }

            private string _MyCenter_Mobile_Banner;
            public string MyCenter_Mobile_Banner { get { return _MyCenter_Mobile_Banner; } }

            private string _MyCenter_Mobile_Banner_Link;
            public string MyCenter_Mobile_Banner_Link { get { return _MyCenter_Mobile_Banner_Link; } }

            private string _CompanyName;
            public string CompanyName { get { return _CompanyName; } }

            private string _CompanyShortName;
            public string CompanyShortName { get { return _CompanyShortName; } }

            private string _CompanyPhone;
            public string CompanyPhone { get { return _CompanyPhone; } }
            
            private string _Company_Addr_Province;
            public string Company_Addr_Province { get { return _Company_Addr_Province; } }

            private string _Company_Addr_City;
            public string Company_Addr_City { get { return _Company_Addr_City; } }

            private string _Company_Addr_District;
            public string Company_Addr_District { get { return _Company_Addr_District; } }

            private string _Company_Addr_Street;
            public string Company_Addr_Street { get { return _Company_Addr_Street; } }
            
            private string _CompanyEmail;
            public string CompanyEmail { get { return _CompanyEmail; } }

            /// <summary>
            /// Load sets this with int.Parse. Text such as "" or "1.5" throws there and makes the
            /// whole Load fail, rather than falling back to this default of 1.
            /// </summary>
            private int _Point_XS_Consume_Donate = 1;
            public int Point_XS_Consume_Donate { get { return _Point_XS_Consume_Donate; } }

            /// <summary>
            /// Integer only. A fractional amount stored for POINT_XS_EQUAL_MONEY makes int.Parse
            /// throw during Load.
            /// </summary>
            private int _Point_XS_Equal_Money = 1;
            public int Point_XS_Equal_Money { get { return _Point_XS_Equal_Money; } }

            /// <summary>
            /// Like every flag in this class, the default true is replaced by the "1" test in Load.
            /// </summary>
            private bool _ChargeItem_Apply_StockManage = true;
            public bool ChargeItem_Apply_StockManage { get { return _ChargeItem_Apply_StockManage; } }

            private bool _Gift_Apply_StockManage = true;
            public bool Gift_Apply_StockManage { get { return _Gift_Apply_StockManage; } }

            private bool _PrintWalletChargeBill = true;
            public bool PrintWalletChargeBill { get { return _PrintWalletChargeBill; } }

            private bool _PrintConsumeChargeBill = true;
            public bool PrintConsumeChargeBill { get { return _PrintConsumeChargeBill; } }

            private bool _NotifyMemberWhenCharged = true;
            public bool NotifyMemberWhenCharged { get { return _NotifyMemberWhenCharged; } }

            private bool _NotifyMemberWhenWithdrawed = true;
            public bool NotifyMemberWhenWithdrawed { get { return _NotifyMemberWhenWithdrawed; } }

            private bool _NotifyMemberWhenConsumed = true;
            public bool NotifyMemberWhenConsumed { get { return _NotifyMemberWhenConsumed; } }

            /// <summary>
            /// Holds hours as a float, for example 24f for a 24-hour window. Unlike most members it
            /// has a public setter, and Load writes it through that setter. float.Parse in Load
            /// follows the current culture's decimal separator.
            /// </summary>
            private float _ConsumeCharge_Cx_TimeLimit = 24f;
            public float ConsumeCharge_Cx_TimeLimit { get { return _ConsumeCharge_Cx_TimeLimit; } set { _ConsumeCharge_Cx_TimeLimit = value; } }

            /// <summary>
            /// Same rules as ConsumeCharge_Cx_TimeLimit: a public setter and a culture-dependent
            /// float.Parse in Load.
            /// </summary>
            private float _WalletCharge_Cx_TimeLimit = 24f;
            public float WalletCharge_Cx_TimeLimit { get { return _WalletCharge_Cx_TimeLimit; } set { _WalletCharge_Cx_TimeLimit = value; } }

            /// <summary>
            /// The three IP settings are raw strings with public setters and default to "". This
            /// class does not parse or check the mode names or the list format.
            /// </summary>
            private string _Visit_Limit_By_IP = "";
            public string Visit_Limit_By_IP { get { return _Visit_Limit_By_IP; } set { _Visit_Limit_By_IP = value; } }

            private string _Visit_IPLimit_Mode = "";
            public string Visit_IPLimit_Mode { get { return _Visit_IPLimit_Mode; } set { _Visit_IPLimit_Mode = value; } }

            private string _Visit_IPLimit_List = "";
            /// <summary>
            /// Kept as one stored string. Splitting it into addresses is left to the code that
            /// reads it.
            /// </summary>
            public string Visit_IPLimit_List { get { return _Visit_IPLimit_List; } set { _Visit_IPLimit_List = value; } }

            /// <summary>
            /// Default 5 until Load replaces it with int.Parse of ITEM_COUNT_PERBILL. Non-numeric
            /// text makes Load fail.
            /// </summary>
            private int _Item_Count_PerBill = 5;
            public int Item_Count_PerBill { get { return _Item_Count_PerBill; } }

            /// <summary>
            /// Stored text as read. A NULL value in the table becomes "".
            /// </summary>
            private string _Bill_Custom_Info;
            public string Bill_Custom_Info { get { return _Bill_Custom_Info; } }

            /// <summary>
            /// Kept as text. This class does not look up or check the identifier.
            /// </summary>
            private string _SMS_Interface_ID;
            public string SMS_Interface_ID { get { return _SMS_Interface_ID; } }

            private bool _Member_Reg_Enabled = true;
            public bool Member_Reg_Enabled { get { return _Member_Reg_Enabled; } }

            private bool _Member_Can_EditPersonalInfo = true;
            public bool Member_Can_EditPersonalInfo { get { return _Member_Can_EditPersonalInfo; } }

            private bool _Member_Withdraw_Enabled = true;
            public bool Member_Withdraw_Enabled { get { return _Member_Withdraw_Enabled; } }

            /// <summary>
            /// The create-type and data-format values are kept as raw text. The options described
            /// in ConfigKey are not checked here, so any string in the table is accepted.
            /// </summary>
            private string _ItemCode_CreateType;
            public string ItemCode_CreateType { get { return _ItemCode_CreateType; } }

            private string _ItemCode_DataFormat;
            public string ItemCode_DataFormat { get { return _ItemCode_DataFormat; } }

            /// <summary>
            /// Same handling as the item-code pair above, for the gift-code rows.
            /// </summary>
            private string _GiftCode_CreateType;
            public string GiftCode_CreateType { get { return _GiftCode_CreateType; } }

            private string _GiftCode_DataFormat;
            public string GiftCode_DataFormat { get { return _GiftCode_DataFormat; } }

            /// <summary>
            /// The feature switches below all use the exact "1" test in Load.
            /// </summary>
            private bool _Portal_Enabled = true;
            public bool Portal_Enabled { get { return _Portal_Enabled; } }

            private bool _Shop_Enabled = true;
            public bool Shop_Enabled { get { return _Shop_Enabled; } }

            private bool _MemberCard_Enabled = true;
            public bool MemberCard_Enabled { get { return _MemberCard_Enabled; } }

            /// <summary>
            /// Raw text. The authorization modes listed in ConfigKey are not checked against it
            /// here.
            /// </summary>
            private string _System_Auth_Type;
            public string System_Auth_Type { get { return _System_Auth_Type; } }

            /// <summary>
            /// Stored as read from the table. This class does not decode or validate it.
            /// </summary>
            private string _System_Auth_Code;
            public string System_Auth_Code { get { return _System_Auth_Code; } }

            /// <summary>
            /// Type and URL are stored separately. Nothing here checks that they agree.
            /// </summary>
            private string _System_StartPage_Type;
            public string System_StartPage_Type { get { return _System_StartPage_Type; } }

            private string _System_StartPage_URL;
            public string System_StartPage_URL { get { return _System_StartPage_URL; } }

            /// <summary>
            /// Kept as text. This class does not map it to a payment type.
            /// </summary>
            private string _Default_PayType_For_Member;
            public string Default_PayType_For_Member { get { return _Default_PayType_For_Member; } }

            private string _Default_PayType_For_FreeCustomer;
            public string Default_PayType_For_FreeCustomer { get { return _Default_PayType_For_FreeCustomer; } }

            /// <summary>
            /// The four password switches are independent flags. Load sets each from its own key
            /// with the "1" test.
            /// </summary>
            private bool _Must_Create_Password = true;
            public bool Must_Create_Password { get { return _Must_Create_Password; } }

            private bool _VerifyPassword_When_WalletCharge = true;
            public bool VerifyPassword_When_WalletCharge { get { return _VerifyPassword_When_WalletCharge; } }

            private bool _VerifyPassword_When_Withdraw = true;
            public bool VerifyPassword_When_Withdraw { get { return _VerifyPassword_When_Withdraw; } }

            private bool _VerifyPassword_When_Consume = true;
            public bool VerifyPassword_When_Consume { get { return _VerifyPassword_When_Consume; } }

            private string _System_Logo_File;
            public string System_Logo_File { get { return _System_Logo_File; } }

            /// <summary>
            /// Default 5 until Load replaces it with int.Parse of MAX_TOPESTWINDOW_COUNT. No range
            /// is enforced here.
            /// </summary>
            private int _Max_TopestWindow_Count = 5;
            public int Max_TopestWindow_Count { get { return _Max_TopestWindow_Count; } }

            /// <summary>
            /// Default 3 until Load replaces it. Zero or a negative number would be accepted as
            /// parsed.
            /// </summary>
            private int _Member_Commission_MaxLevel = 3;
            public int Member_Commission_MaxLevel { get { return _Member_Commission_MaxLevel; } }

            private bool _Member_Commission_Enabled = true;
            public bool Member_Commission_Enabled { get { return _Member_Commission_Enabled; } }

            private bool _DeviceID_Enabled = true;
            public bool DeviceID_Enabled { get { return _DeviceID_Enabled; } }

            private bool _DeviceID_Check = true;
            public bool DeviceID_Check { get { return _DeviceID_Check; } }

            /// <summary>
            /// Load reads this one last, from QRCODESCAN_ENABLED, so it keeps its default true if
            /// Load fails on any earlier key.
            /// </summary>
            private bool _QRCode_Scan_Enabled = true;
            public bool QRCode_Scan_Enabled { get { return _QRCode_Scan_Enabled; } }

            /// <summary>
            /// Kept as the raw stored text. This class does not parse the date range.
            /// </summary>
            private string _TechnicalService_Date_Range;
            public string TechnicalService_Date_Range { get { return _TechnicalService_Date_Range; } }

            private string _TechnicalService_Expiring_NoteMsg;
            public string TechnicalService_Expiring_NoteMsg { get { return _TechnicalService_Expiring_NoteMsg; } }

            private string _TechnicalService_Expired_NoteMsg;
            public string TechnicalService_Expired_NoteMsg { get { return _TechnicalService_Expired_NoteMsg; } }

            /// <summary>
            /// Raw text. How the limit is applied is not decided in this class.
            /// </summary>
            private string _TechnicalService_Expired_SystemLimit;
            public string TechnicalService_Expired_SystemLimit { get { return _TechnicalService_Expired_SystemLimit; } }

            private string _TechnicalService_Config_Pwd;
            public string TechnicalService_Config_Pwd { get { return _TechnicalService_Config_Pwd; } }

            /// <summary>
            /// Raw text. The Running and Maintenance values described in ConfigKey are not checked
            /// here.
            /// </summary>
            private string _System_Run_Mode;
            public string System_Run_Mode { get { return _System_Run_Mode; } }

            private string _System_Maintenance_Pwd;
            public string System_Maintenance_Pwd { get { return _System_Maintenance_Pwd; } }

            /// <summary>
            /// Stored as read. The separator and slash format described in ConfigKey is not
            /// normalized here.
            /// </summary>
            private string _Database_Backup_Folder;
            public string Database_Backup_Folder { get { return _Database_Backup_Folder; } }

            /// <summary>
            /// Raw mode text, not checked against the modes listed in ConfigKey.
            /// </summary>
            private string _System_Apply_Mode;
            public string System_Apply_Mode { get { return _System_Apply_Mode; } }

            /// <summary>
            /// Raw mode text, not checked against the modes listed in ConfigKey.
            /// </summary>
            private string _ChargeItem_Input_Mode;
            public string ChargeItem_Input_Mode { get { return _ChargeItem_Input_Mode; } }

            private string _Member_Agreement_Name;
            public string Member_Agreement_Name { get { return _Member_Agreement_Name; } }

            #endregion

            /// <summary>
            /// 获取指定键的配置项值
            /// </summary>
            /// <param name="dtbConfigData">$Config.SystemConfig.GetConfigItemDataList()返回的DataTable</param>
            /// <param name="key">键名</param>
            /// <returns></returns>
            private static string GetConfigValue(DataTable dtbConfigData, string key)
            {
                // Builds a DataTable.Select filter such as ConfigKey='COMPANY_NAME' and takes the
                // ConfigValue of the first matching row. With no matching row, Select returns an
                // empty array and [0] throws IndexOutOfRangeException, which makes the caller's
                // Load return false. If several rows match, only the first one returned is used. A
                // NULL ConfigValue comes back as "" because DBNull.ToString returns an empty
                // string.
                return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
            }

            /// <summary>
            /// 把配置信息加载到BizConfig对象中
            /// </summary>
            /// <returns></returns>
            public static bool Load(out BizConfig config, out string errorMsg)
            {
                // Both outs are cleared first so they are assigned on every path. The config
                // object is created inside the try and stays assigned even when the method returns
                // false, holding whatever fields were set before the failure.
                config = null;
                errorMsg = null;
                try
                {
                    // The new object starts with the field defaults, which the assignments below
                    // replace one by one in order.
                    config = new BizConfig();

                    // The whole table is read once, and every lookup below is an in-memory Select
                    // on this DataTable. A flag is true only for the exact text "1". Numeric keys
                    // go through int.Parse or float.Parse, which throw on empty or non-numeric
                    // text. Any missing key or failed parse jumps straight to the catch, skipping
                    // every later assignment.
                    DataTable dtbConfigData = GetConfigItemDataList();
                    // 系统是否已经安装：安装后系统初始化过程中设置为1
                    config._System_IsInstalled = (GetConfigValue(dtbConfigData, "SYSTEM_ISINSTALLED").ToString() == "1" ? true : false);
                    // 是否启用会员中心功能
                    config._MyCenter_Enabled = (GetConfigValue(dtbConfigData, "MYCENTER_ENABLED").ToString() == "1" ? true : false);
                    // 会员中心的Banner图片
                    config._MyCenter_Banner = GetConfigValue(dtbConfigData, "MYCENTER_BANNER").ToString();
                    // 会员中心的Banner图的链接地址
                    config._MyCenter_Banner_Link = GetConfigValue(dtbConfigData, "MYCENTER_BANNER_LINK").ToString();
                    // 手机会员中心的Banner图片
                    config._MyCenter_Mobile_Banner = GetConfigValue(dtbConfigData, "MYCENTER_MOBILE_BANNER").ToString();
                    // 手机会员中心的Banner图的链接地址
                    config._MyCenter_Mobile_Banner_Link = GetConfigValue(dtbConfigData, "MYCENTER_MOBILE_BANNER_LINK").ToString();
                    // 企业名称
                    config._CompanyName = GetConfigValue(dtbConfigData, "COMPANY_NAME").ToString();
                    // 企业简称 [不可编辑，在企业名称增加或修改后自动生成]
                    config._CompanyShortName = GetConfigValue(dtbConfigData, "COMPANY_SHORT_NAME").ToString();
                    // 企业电话
                    config._CompanyPhone = GetConfigValue(dtbConfigData, "COMPANY_PHONE").ToString();
                    // 企业地址 - 省
                    config._Company_Addr_Province = GetConfigValue(dtbConfigData, "COMPANY_ADDR_PROVINCE").ToString();
                    // 企业地址 - 市
                    config._Company_Addr_City = GetConfigValue(dtbConfigData, "COMPANY_ADDR_CITY").ToString();
                    // 企业地址 - 区（县）
                    config._Company_Addr_District = GetConfigValue(dtbConfigData, "COMPANY_ADDR_DISTRICT").ToString();
                    // 企业地址 - 街道
                    config._Company_Addr_Street = GetConfigValue(dtbConfigData, "COMPANY_ADDR_STREET").ToString();
                    // 企业Email
                    config._CompanyEmail = GetConfigValue(dtbConfigData, "COMPANY_EMAIL").ToString();
                    // 单笔消费赠送积分数 [1~100]
                    config._Point_XS_Consume_Donate = int.Parse(GetConfigValue(dtbConfigData, "POINT_XS_CONSUME_DONATE"));
                    // 1积分换人民币（元）
                    config._Point_XS_Equal_Money = int.Parse(GetConfigValue(dtbConfigData, "POINT_XS_EQUAL_MONEY"));
                    // 收费项目是否启用库存管理
                    config._ChargeItem_Apply_StockManage = (GetConfigValue(dtbConfigData, "CHARGEITEM_APPLY_STOCKMANAGE") == "1" ? true : false);
                    // 礼品是否启用库存管理
                    config._Gift_Apply_StockManage = (GetConfigValue(dtbConfigData, "GIFT_APPLY_STOCKMANAGE") == "1" ? true : false);
                    // 打印储值单据开关
                    config._PrintWalletChargeBill = (GetConfigValue(dtbConfigData, "PRINT_WALLET_CHARGE_BILL") == "1" ? true : false);
                    // 打印消费单据开关
                    config._PrintConsumeChargeBill = (GetConfigValue(dtbConfigData, "PRINT_CONSUME_CHARGE_BILL") == "1" ? true : false);
                    // 消费后是否发送短信提醒会员
                    config._NotifyMemberWhenCharged = (GetConfigValue(dtbConfigData, "NOTIFY_MEMBER_WHEN_CHARGED") == "1" ? true : false);
                    // 会员提现后是否发送短信提醒会员
                    config._NotifyMemberWhenWithdrawed = (GetConfigValue(dtbConfigData, "NOTIFY_MEMBER_WHEN_WITHDRAWED") == "1" ? true : false);
                    // 会员消费后是否发送短信提醒会员
                    config._NotifyMemberWhenConsumed = (GetConfigValue(dtbConfigData, "NOTIFY_MEMBER_WHEN_CONSUMED") == "1" ? true : false);
                    // 消费时间冲正规则（时长：小时）
                    config.ConsumeCharge_Cx_TimeLimit = float.Parse(GetConfigValue(dtbConfigData, "CONSUMECHARGE_CX_TIMELIMIT"));
                    // 储值时间冲正规则（时长：小时）
                    config.WalletCharge_Cx_TimeLimit = float.Parse(GetConfigValue(dtbConfigData, "WALLETCHARGE_CX_TIMELIMIT"));
                    // IP限制规则配置
                    config.Visit_Limit_By_IP = GetConfigValue(dtbConfigData, "VISIT_LIMIT_BY_IP");
                    // These three are written through the public setters, not the backing fields.
                    // The stored text is the same either way.
                    config.Visit_IPLimit_Mode = GetConfigValue(dtbConfigData, "VISIT_IPLIMIT_MODE");
                    config.Visit_IPLimit_List = GetConfigValue(dtbConfigData, "VISIT_IPLIMIT_LIST");
                    // 每张单据中项目名称个数
                    config._Item_Count_PerBill = int.Parse(GetConfigValue(dtbConfigData, "ITEM_COUNT_PERBILL"));
                    // 单据自定义信息
                    config._Bill_Custom_Info = GetConfigValue(dtbConfigData, "BILL_CUSTOM_INFO");
                    // 短信接口ID
                    config._SMS_Interface_ID = GetConfigValue(dtbConfigData, "SMS_INTERFACE_ID");
                    // 是否允许会员注册
                    config._Member_Reg_Enabled = (GetConfigValue(dtbConfigData, "MEMBER_REG_ENABLED") == "1" ? true : false);
                    // 会员是否可以修改个人信息
                    config._Member_Can_EditPersonalInfo = (GetConfigValue(dtbConfigData, "MEMBER_CAN_EDITPERSONALINFO") == "1" ? true : false);
                    // 是否允许会员自助提现
                    config._Member_Withdraw_Enabled = (GetConfigValue(dtbConfigData, "MEMBER_WITHDRAW_ENABLED") == "1" ? true : false);
                    // 收费项目的编码生成规则
                    config._ItemCode_CreateType = GetConfigValue(dtbConfigData, "ITEMCODE_CREATETYPE");
                    // The data format is kept next to the create type. Nothing here checks that
                    // the two agree.
                    config._ItemCode_DataFormat = GetConfigValue(dtbConfigData, "ITEMCODE_DATAFORMAT");
                    // 礼品的编码生成规则
                    config._GiftCode_CreateType = GetConfigValue(dtbConfigData, "GIFTCODE_CREATETYPE");
                    // Same pairing as the item-code values, for gifts.
                    config._GiftCode_DataFormat = GetConfigValue(dtbConfigData, "GIFTCODE_DATAFORMAT");
                    // 门户网站是否启用
                    config._Portal_Enabled = (GetConfigValue(dtbConfigData, "PORTAL_ENABLED") == "1" ? true : false);
                    // 积分商城是否启用
                    config._Shop_Enabled = (GetConfigValue(dtbConfigData, "SHOP_ENABLED") == "1" ? true : false);
                    // 或会员卡功能是否启用
                    config._MemberCard_Enabled = (GetConfigValue(dtbConfigData, "MEMBERCARD_ENABLED") == "1" ? true : false);
                    // 系统授权认证码
                    config._System_Auth_Type = GetConfigValue(dtbConfigData, "SYSTEM_AUTH_TYPE");
                    // Stored exactly as read.
                    config._System_Auth_Code = GetConfigValue(dtbConfigData, "SYSTEM_AUTH_CODE");
                    // 系统启动页面
                    config._System_StartPage_Type = GetConfigValue(dtbConfigData, "SYSTEM_STARTPAGE_TYPE");
                    // Raw URL text. Not checked against the start page type.
                    config._System_StartPage_URL = GetConfigValue(dtbConfigData, "SYSTEM_STARTPAGE_URL");
                    // 会员消费是选择的支付方式
                    config._Default_PayType_For_Member = GetConfigValue(dtbConfigData, "DEFAULT_PAYTYPE_FOR_MEMBER");
                    // 散户消费是选择的支付方式
                    config._Default_PayType_For_FreeCustomer = GetConfigValue(dtbConfigData, "DEFAULT_PAYTYPE_FOR_FREECUSTOMER");
                    // 是否要求会员必须有支付密码
                    config._Must_Create_Password = (GetConfigValue(dtbConfigData, "MUST_CREATE_PASSWORD") == "1" ? true : false);
                    // 储值时是否需要验证支付密码
                    config._VerifyPassword_When_WalletCharge = (GetConfigValue(dtbConfigData, "VERIFYPASSWORD_WHEN_WALLETCHARGE") == "1" ? true : false);
                    // 会员提现时是否需要验证支付密码
                    config._VerifyPassword_When_Withdraw = (GetConfigValue(dtbConfigData, "VERIFYPASSWORD_WHEN_WITHDRAW") == "1" ? true : false);
                    // 会员消费时是否需要验证支付密码
                    config._VerifyPassword_When_Consume = (GetConfigValue(dtbConfigData, "VERIFYPASSWORD_WHEN_CONSUME") == "1" ? true : false);
                    // 门户网站的LOGO图片
                    config._System_Logo_File = GetConfigValue(dtbConfigData, "SYSTEM_LOGO_FILE");
                    // 后台导航的窗口数量上限
                    config._Max_TopestWindow_Count = int.Parse(GetConfigValue(dtbConfigData, "MAX_TOPESTWINDOW_COUNT"));
                    // 会员分佣层级上限
                    config._Member_Commission_MaxLevel = int.Parse(GetConfigValue(dtbConfigData, "MEMBER_COMMISSION_MAXLEVEL"));
                    // 是否启用会员分佣
                    config._Member_Commission_Enabled = (GetConfigValue(dtbConfigData, "MEMBER_COMMISSION_ENABLED").ToString() == "1" ? true : false);
                    // 会员验证客户端机器
                    config._DeviceID_Enabled = (GetConfigValue(dtbConfigData, "DEVICEID_ENABLED").ToString() == "1" ? true : false);
                    // 是否启用客户端机器验证码验证
                    config._DeviceID_Check = (GetConfigValue(dtbConfigData, "DEVICEID_CHECK").ToString() == "1" ? true : false);
                    // 个人技术服务的日期范围
                    config._TechnicalService_Date_Range = GetConfigValue(dtbConfigData, "TECHNICALSERVICE_DATE_RANGE");
                    // 个人技术服务临时时期的提醒信息
                    config._TechnicalService_Expiring_NoteMsg = GetConfigValue(dtbConfigData, "TECHNICALSERVICE_EXPIRING_NOTEMSG");
                    // 个人技术服务过期时的提醒信息
                    config._TechnicalService_Expired_NoteMsg = GetConfigValue(dtbConfigData, "TECHNICALSERVICE_EXPIRED_NOTEMSG");
                    // 个人技术服务过期时系统的受限值
                    config._TechnicalService_Expired_SystemLimit = GetConfigValue(dtbConfigData, "TECHNICALSERVICE_EXPIRED_SYSTEMLIMIT");
                    // 个人技术服务配置密码
                    config._TechnicalService_Config_Pwd = GetConfigValue(dtbConfigData, "TECHNICALSERVICE_CONFIG_PWD");
                    // 门户网站的运行模式
                    config._System_Run_Mode = GetConfigValue(dtbConfigData, "SYSTEM_RUN_MODE");
                    // 个人系统维护密码
                    config._System_Maintenance_Pwd = GetConfigValue(dtbConfigData, "SYSTEM_MAINTENANCE_PWD");
                    // 数据库备份目录
                    config._Database_Backup_Folder = GetConfigValue(dtbConfigData, "DATABASE_BACKUP_FOLDER");
                    // 系统申请模式
                    config._System_Apply_Mode = GetConfigValue(dtbConfigData, "SYSTEM_APPLY_MODE");
                    // 系统收费项目录入模式
                    config._ChargeItem_Input_Mode = GetConfigValue(dtbConfigData, "CHARGEITEM_INPUT_MODE");
                    // 会员注册协议名称
                    config._Member_Agreement_Name = GetConfigValue(dtbConfigData, "MEMBER_AGREEMENT_NAME");
                    // 二维码扫码功能
                    config._QRCode_Scan_Enabled = (GetConfigValue(dtbConfigData, "QRCODESCAN_ENABLED") == "1" ? true : false);
                    
                    // Reached only when every key was found and every conversion succeeded.
                    return true;
                }
                catch (Exception ex)
                {
                    // Only the message text is passed on. SystemConfig.Load wraps it into a new
                    // Exception.
                    errorMsg = ex.Message;
                    // config is not reset here, so the caller also receives the partly filled
                    // object.
                    return false;
                }
            }

            /// <summary>
            /// 更新配置项到数据库的某一项
            /// </summary>
            /// <param name="configKey"></param>
            /// <param name="configValue"></param>
            /// <returns></returns>
            public static bool UpdateConfigItemToDB(string configKey, string configValue)
            {
                // Writes one value by key. It only updates existing rows and never inserts, so an
                // unknown key changes zero rows and returns false. It does not touch any loaded
                // BizConfig, so the settings must be loaded again to see the new value.
                try
                {
                    // The table name is DBConfig.Tb_Prefix plus System_Params, the same table
                    // GetConfigItemDataList reads. Value and key are passed as parameters.
                    string sql = "UPDATE " + DBConfig.Tb_Prefix + "System_Params SET ConfigValue=@ConfigValue WHERE ConfigKey=@ConfigKey";
                    // Both parameters are VarChar, built with SQLHelper.MakeInParam.
                    SqlParameter[] arrPara = 
                    {
                        SQLHelper.MakeInParam("@ConfigValue", SqlDbType.VarChar, configValue),
                        SQLHelper.MakeInParam("@ConfigKey", SqlDbType.VarChar, configKey)
                    };

                    // Returns the number of rows the UPDATE changed.
                    int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, sql, arrPara);

                    // True when at least one row changed. If the key appears on several rows, all
                    // of them are updated and the result is still true.
                    return (rowsAffected > 0);
                }
                catch (Exception ex)
                {
                    // Failures are rethrown as a new Exception whose text starts with this label
                    // and carries only the original message.
                    throw new Exception("Config.SystemConfig.UpdateConfigItem(...):" + ex.Message);
                }
            }

            /// <summary>
            /// 获取指定配置项从数据库中的值
            /// </summary>
            /// <param name="configKey">配置项的键名</param>
            /// <returns></returns>
            public static string GetConfigItemValueFromDB(string configKey)
            {
                // Starts empty so that a key with no row leaves it empty and trips the check
                // below.
                string configValue = "";
                try
                {
                    SqlParameter[] arrPara = 
                    {
                        SQLHelper.MakeInParam("@ConfigKey", SqlDbType.VarChar, configKey)
                    };

                    // Reads the same table as GetConfigItemDataList, but fetches one key straight
                    // from the database instead of from a loaded object.
                    string sql = "SELECT ConfigValue from " + DBConfig.Tb_Prefix + "System_Params WHERE ConfigKey=@ConfigKey";
                    SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sql, arrPara);
                    // Only the first row is read. Any other rows with the same key are ignored.
                    if (dr.Read())
                    {
                        // A NULL ConfigValue becomes "" here through DBNull.ToString.
                        configValue = dr["ConfigValue"].ToString();
                    }
                    // Closed before the check below, so the reader is released whether or not a
                    // value was found.
                    dr.Close();

                    // A key with no row and a key whose stored value is empty or NULL are treated
                    // alike: both throw.
                    if (string.IsNullOrEmpty(configValue))
                    {
                        throw new Exception("未能找到参数“" + configKey + "”的值！");
                    }
                    else
                    {
                        return configValue;
                    }
                }
                catch (Exception ex)
                {
                    // The not-found exception thrown above is also caught here. For key X the
                    // final text is this label followed by 未能找到参数“X”的值！.
                    throw new Exception("Config.SystemConfig.GetConfigItemValue(...):" + ex.Message);
                }

            }

            /// <summary>
            /// 获取数据库中SystemConfig表的所有数据
            /// </summary>
            /// <returns></returns>
            public static DataTable GetConfigItemDataList()
            {
                // Used by BizConfig.Load. The lookups there need the result to have ConfigKey and
                // ConfigValue columns.
                try
                {
                    string sql = "SELECT * from " + DBConfig.Tb_Prefix + "System_Params";
                    // ExecuteDataset returns a DataSet, and only its first table is used.
                    DataTable dt = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];

                    return dt;
                }
                catch (Exception ex)
                {
                    // Database errors surface with this label in front. BizConfig.Load then
                    // catches them and returns false.
                    throw new Exception("Config.SystemConfig.GetConfigItemDataList(...):" + ex.Message);
                }
            }
        }

        /// <summary>
        /// 业务配置2
        /// </summary>
        public class BizConfig2
        {
            #region ConfigKey

            /// <summary>
            /// Each constant equals a ConfigKey value in System_Params2. As in BizConfig, Load uses
            /// matching string literals rather than these constants.
            /// </summary>
            public class ConfigKey
            {
                // 礼品商城的公告信息
                public const string GIFTSHOP_NOTICE = "GIFTSHOP_NOTICE";
                // 会员注册协议内容
                public const string MEMBER_AGREEMENT_CONTENT = "MEMBER_AGREEMENT_CONTENT";
                // 会员提现时的指南
                public const string MEMBER_WITHDRAW_GUIDE = "MEMBER_WITHDRAW_GUIDE";
            }

            #endregion

            #region Property

            /// <summary>
            /// Each of the three fields is set only by BizConfig2.Load and is null on an instance
            /// that was not loaded.
            /// </summary>
            private string _GiftShop_Notice;
            public string GiftShop_Notice { get { return _GiftShop_Notice; } }
            
            /// <summary>
            /// Kept as text with no conversion.
            /// </summary>
            private string _Member_Agreement_Content;
            public string Member_Agreement_Content { get { return _Member_Agreement_Content; } }

            private string _Member_Withdraw_Guide;
            public string Member_Withdraw_Guide { get { return _Member_Withdraw_Guide; } }

            #endregion

            /// <summary>
            /// 获取指定键的配置项值
            /// </summary>
            /// <param name="dtbConfigData">$Config.SystemConfig.GetConfigItemDataList()返回的DataTable</param>
            /// <param name="key">键名</param>
            /// <returns></returns>
            private static string GetConfigValue(DataTable dtbConfigData, string key)
            {
                // Same lookup rules as BizConfig.GetConfigValue, against the System_Params2 data:
                // a missing key throws on [0], and a NULL value becomes "".
                return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
            }

            /// <summary>
            /// 把配置信息加载到BizConfig2对象中
            /// </summary>
            /// <returns></returns>
            public static bool Load(out BizConfig2 config, out string errorMsg)
            {
                // Same bool-plus-message contract as BizConfig.Load. On failure, config still
                // holds the partly filled object.
                config = null;
                errorMsg = null;
                try
                {
                    // Created before the table read, so even a failed read hands back an object
                    // with all three fields null.
                    config = new BizConfig2();

                    // Reads System_Params2, not System_Params. The three values are kept as text
                    // with no conversion.
                    DataTable dtbConfigData = GetConfigItemDataList();
                    // 礼品商城的公告信息
                    config._GiftShop_Notice = GetConfigValue(dtbConfigData, "GIFTSHOP_NOTICE").ToString();
                    // 会员注册协议内容
                    config._Member_Agreement_Content = GetConfigValue(dtbConfigData, "MEMBER_AGREEMENT_CONTENT").ToString();
                    // 会员提现时的指南
                    config._Member_Withdraw_Guide = GetConfigValue(dtbConfigData, "MEMBER_WITHDRAW_GUIDE").ToString();

                    // True only after all three keys were found.
                    return true;
                }
                catch (Exception ex)
                {
                    // Only the message is kept. SystemConfig.Load never calls this loader, so
                    // callers must check the bool themselves.
                    errorMsg = ex.Message;
                    return false;
                }
            }

            /// <summary>
            /// 更新配置项到数据库的某一项
            /// </summary>
            /// <param name="configKey"></param>
            /// <param name="configValue"></param>
            /// <returns></returns>
            public static bool UpdateConfigItemToDB(string configKey, string configValue)
            {
                // Same behaviour as BizConfig.UpdateConfigItemToDB: it updates existing rows only,
                // never inserts, and does not refresh a loaded BizConfig2.
                try
                {
                    // Writes to System_Params2. The value parameter below is typed SqlDbType.Text,
                    // whereas BizConfig's update uses VarChar.
                    string sql = "UPDATE " + DBConfig.Tb_Prefix + "System_Params2 SET ConfigValue=@ConfigValue WHERE ConfigKey=@ConfigKey";
                    SqlParameter[] arrPara = 
                    {
                        SQLHelper.MakeInParam("@ConfigValue", SqlDbType.Text, configValue),
                        SQLHelper.MakeInParam("@ConfigKey", SqlDbType.VarChar, configKey)
                    };

                    int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, sql, arrPara);

                    // True when at least one row with this key changed.
                    return (rowsAffected > 0);
                }
                catch (Exception ex)
                {
                    // This label is identical to the one in BizConfig.UpdateConfigItemToDB.
                    throw new Exception("Config.SystemConfig.UpdateConfigItem(...):" + ex.Message);
                }
            }

            /// <summary>
            /// 获取指定配置项从数据库中的值
            /// </summary>
            /// <param name="configKey">配置项的键名</param>
            /// <returns></returns>
            public static string GetConfigItemValueFromDB(string configKey)
            {
                // Starts empty, so a missing row trips the empty check below.
                string configValue = "";
                try
                {
                    SqlParameter[] arrPara = 
                    {
                        SQLHelper.MakeInParam("@ConfigKey", SqlDbType.VarChar, configKey)
                    };

                    // Same single-key read as in BizConfig, against System_Params2.
                    string sql = "SELECT ConfigValue from " + DBConfig.Tb_Prefix + "System_Params2 WHERE ConfigKey=@ConfigKey";
                    SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sql, arrPara);
                    // Only the first row for the key is read.
                    if (dr.Read())
                    {
                        configValue = dr["ConfigValue"].ToString();
                    }
                    dr.Close();

                    // An empty or NULL stored value throws just like a missing key.
                    if (string.IsNullOrEmpty(configValue))
                    {
                        throw new Exception("未能找到参数“" + configKey + "”的值！");
                    }
                    else
                    {
                        return configValue;
                    }
                }
                catch (Exception ex)
                {
                    // Also catches the not-found exception above, so its text ends up after this
                    // label.
                    throw new Exception("Config.SystemConfig.GetConfigItemValue(...):" + ex.Message);
                }

            }

            /// <summary>
            /// 获取数据库中SystemConfig表的所有数据
            /// </summary>
            /// <returns></returns>
            public static DataTable GetConfigItemDataList()
            {
                try
                {
                    // Every column and row of System_Params2. BizConfig2.Load needs the ConfigKey
                    // and ConfigValue columns.
                    string sql = "SELECT * from " + DBConfig.Tb_Prefix + "System_Params2";
                    // Only the first table of the returned DataSet is used.
                    DataTable dt = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];

                    return dt;
                }
                catch (Exception ex)
                {
                    // The label is the same as in BizConfig.GetConfigItemDataList, even though the
                    // table read is System_Params2.
                    throw new Exception("Config.SystemConfig.GetConfigItemDataList(...):" + ex.Message);
                }
            }
        }
        /// <summary>
        /// 应用程序配置信息
        /// </summary>
        public class AppConfig
        {
            /// <summary>
            /// After Load it holds the fixed text "1". No configuration source is read for it.
            /// </summary>
            public string Prop1 { get; set; }

            /// <summary>
            /// Uses the same bool-plus-message signature as the other loaders so that
            /// SystemConfig.Load can handle every part the same way.
            /// </summary>
            public static bool Load(out AppConfig config, out string errorMsg)
            {
                // Both outs are cleared first so they are assigned on every path.
                config = null;
                errorMsg = null;
                try
                {
                    config = new AppConfig();

                    // A fixed value, not read from any source.
                    config.Prop1 = "1";

                    return true;
                }
                catch (Exception ex)
                {
                    errorMsg = ex.Message;
                    // On failure config still refers to the new object, but SystemConfig.Load does
                    // not store it.
                    return false;
                }
            }
        }

        /// <summary>
        /// 本地配置信息
        /// </summary>
        public class LocalConfig
        {
            /// <summary>
            /// Set to the fixed text "1" by Load. Nothing else here assigns it.
            /// </summary>
            public string Prop1 { get; set; }

            /// <summary>
            /// Same contract as AppConfig.Load. It is the last part that SystemConfig.Load builds.
            /// </summary>
            public static bool Load(out LocalConfig config, out string errorMsg)
            {
                config = null;
                errorMsg = null;
                try
                {
                    config = new LocalConfig();
                    // A fixed value, not read from any source.
                    config.Prop1 = "1";
                    return true;
                }
                catch (Exception ex)
                {
                    errorMsg = ex.Message;
                    // SystemConfig.Load turns this false into an exception labelled with
                    // LocalConfig.
                    return false;
                }
            }
        
        }
    }
}
