/*
 * Base page for admin screens that sets up the requesting user, shop, system configuration and
 * licence ticket before the page's own init runs. In Released mode it authenticates through
 * Passport and loads the employee and the shop from the database, using the shop and login
 * cookies. In Developing mode the field defaults (administrator, shop 001, login 0) are kept. It
 * then builds a SystemTicket: auth type "1" checks a hardware dog and caches the ticket in
 * Session, while auth type "2" verifies a configured code against the request host. Finally it
 * writes the page name and shop code into the page as JavaScript globals.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.CommonEntities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using Shop = PRINENOR.Modules.Membershop.Core.Business.Basic.Shop;
using Employee = PRINENOR.BizComponents.SystemBasic.DataInterface.Employee;
using Dalrora.UPMS.API;
using PRINENOR.FX.Core;

namespace PRINENOR.FX.WebBase
{
    /// <summary>
    /// 运行模式
    /// </summary>
    public class RunMode
    {
        /// <summary>
        /// 正式发布模式
        /// </summary>
        public const string Released = "Released";

        /// <summary>
        /// 开发模式
        /// </summary>
        public const string Developing = "Developing";

        /// <summary>
        /// 当前的运行模式
        /// </summary>
        public static string CurrentRunMode = Released;
    }

    /// <summary>
    /// The private fields' initial values are the identity every Developing-mode request runs
    /// under, because OnInit only overwrites them in Released mode.
    /// </summary>
    public class BasePage_Admin_Root : BasePage
    {
        #region 公共属性

        //当前用户ID
        private string userID = "administrator";
        protected string UserID
        {
            get { return this.userID; }
        }

        //用户角色信息
        private string userRoleString = "";

        //员工编号
        private string employeeID = "0000";
        protected string EmployeeID
        {
            get
            {
                return this.employeeID;
            }
        }

        //员工名称
        private string employeeName = "系统管理员";
        protected string EmployeeName
        {
            get
            {
                return this.employeeName;
            }
        }

        //员工所属门店
        private string employeeShopCode = "";
        protected string EmployeeType
        {
            get
            {
                return employeeType;
            }
        }

        //员工类型
        private string employeeType = "99";
        protected string EmployeeShopCode
        {
            get
            {
                return this.employeeShopCode;
            }
        }

        //门店代号
        private string shopCode = "001";
        protected string ShopCode
        {
            get { return this.shopCode; }
        }

        //门店名称
        private string shopName = "总店";
        protected string ShopName
        {
            get { return this.shopName; }
        }

        //登录序号
        private int loginID = 0;
        /// <summary>
        /// Stays 0 unless a non-empty LoginID cookie is present in Released mode.
        /// </summary>
        protected int LoginID
        {
            get { return this.loginID; }
        }

        //系统配置
        private SystemConfig _SystemConfig;
        /// <summary>
        /// 获取系统的业务配置
        /// </summary>
        public SystemConfig SystemConfig
        {
            get
            {
                return _SystemConfig;
            }
        }

        //系统Ticket
        private SystemTicket _SystemTicket;

        /// <summary>
        /// 获取系统Ticket
        /// </summary>
        protected SystemTicket SystemTicket
        {
            get
            {
                return _SystemTicket;
            }
        }
        #endregion

        #region 初始化

        protected override void OnInit(EventArgs e)
        {
            #region 初始化Session
            // Authentication only happens in Released mode; in Developing mode userID, employeeID
            // and userRoleString keep their defaults.
            if (PRINENOR.FX.WebBase.RunMode.CurrentRunMode == RunMode.Released)
            {
                //尝试通过passort读取得到相关信息
                bool isLogin = Passport.Authenticate(ref userID, ref employeeID, ref userRoleString);
                // The base RedirectAccess uses Response.Redirect, which ends the response, so the
                // steps below do not run for an unauthenticated user unless an override does
                // something else.
                if (!isLogin)
                {
                    //跳转登录
                    RedirectAccess();
                }
            }
            #endregion

            #region 初始化员工类型，门店信息
            if (PRINENOR.FX.WebBase.RunMode.CurrentRunMode == RunMode.Released)
            {
                //从数据库中该员工ID所对应的员工信息
                EmployeeInfo employeeInfo = Employee.GetEntity(this.employeeID);
                // A missing employee or one with an empty code gets a plain-text message, and
                // Response.End stops the request here.
                if (employeeInfo == null || string.IsNullOrEmpty(employeeInfo.Employee_Code))
                {
                    this.Response.Write("该账户无对应的员工编号，不允许登录系统！");
                    Response.End();
                }
                else
                {
                    this.employeeName = employeeInfo.Employee_Name;
                    this.employeeShopCode = employeeInfo.Shop_Code;
                    this.employeeType = employeeInfo.Type_Code;
                }

                //读取cookie中选择的门店
                HttpCookie loginInfoCookie = Request.Cookies["LoginShopCode"];
                if (loginInfoCookie != null && !string.IsNullOrEmpty(loginInfoCookie.Value))
                {
                    this.shopCode = loginInfoCookie.Value;
                }

                //从数据库中读取相关门店信息：cookie 中的不是已有的门店时，仍取默认门店
                var shopInfo = new Shop().GetEntity(this.shopCode);
                // A cookie code with no matching shop shows up as an empty Shop_Code, so the page
                // falls back to the default shop and reloads its entity.
                if (string.IsNullOrEmpty(shopInfo.Shop_Code))
                {
                    this.shopCode = PRINENOR.Modules.Membershop.Core.Enums.GlobalVariables.DEFAULT_SHOP_CODE;
                    shopInfo = new Shop().GetEntity(this.shopCode);
                }
                this.shopName = shopInfo.Shop_Name;

                HttpCookie loginIDCookie = Request.Cookies["LoginID"];
                if (loginIDCookie != null && !string.IsNullOrEmpty(loginIDCookie.Value))
                {
                    // int.Parse throws on a non-numeric cookie value, and nothing here catches
                    // that exception.
                    this.loginID = int.Parse(loginIDCookie.Value);
                }
            }
            #endregion

            // The configuration from the base page is preferred. Otherwise it is loaded and stored
            // in the application cache under SYSTEM_BIZCONFIG with a 20-minute sliding expiration.
            if (base.SystemConfig != null)
            {
                _SystemConfig = base.SystemConfig;
            }
            else
            {
                //加载系统业务配置
                SystemConfig.Load(out _SystemConfig);
                Cache.Insert("SYSTEM_BIZCONFIG", _SystemConfig, null, Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
            }

            //解密授权码
            #region 1、读取系统配置中的授权码
            string customerID = "0000000000";
            int maxShopCount = 1;
            // Member and product limits stay int.MaxValue unless authorization fails, in which
            // case they are capped at 20000 and 1000.
            int maxMemberCount = int.MaxValue;//最大会员数
            int maxProductCount = int.MaxValue;//最大商品数
            string systemModules = "1,2,3";

            bool isAuthorized = true;
            // For an auth type other than "1" or "2", _SystemTicket stays null and the
            // SystemTicket property returns null.
            if (this.SystemConfig.BizConfigInfo.System_Auth_Type == "1")
            {
                //读取站点缓存中的Ticket
                this._SystemTicket = (SystemTicket)Session["SYSTEM_TICKET"];
                // Only authorized tickets are put in Session, so an unauthorized session repeats
                // the dog check on every request.
                if (this._SystemTicket == null)
                {
                    #region 初始化相关信息
                    #region 1、检测是否存在加密狗
                    // Any exception from FindDog is treated the same as no dog being found.
                    try
                    {
                        if (SoftDog.FindDog())
                        {
                            isAuthorized = true;
                        }
                        else
                        {
                            isAuthorized = false;
                        }
                    }
                    catch
                    {
                        isAuthorized = false;
                    }
                    #endregion


                    //如果未购买授权狗，则提示信息
                    if (isAuthorized)
                    {
                        #region 2、如果存在加密狗，则读取相关信息
                        try
                        {
                            string dogData = null;
                            SoftDog.ReadData("www.vendor.example", out dogData);
                            if (dogData != null)
                            {
                                // The dog data is split on '|', and items 0, 1 and 2 are taken in
                                // that order. With fewer than three items, or a non-numeric second
                                // item, the catch below writes the error and ends the response.
                                string[] dogItems = dogData.Split('|');
                                //
                                customerID = dogItems[0];
                                //授权门店个数
                                maxShopCount = int.Parse(dogItems[1]);

                                //系统模块
                                systemModules = dogItems[2];
                            }
                            else
                            {
                                throw new Exception("dogData is null.");
                            }
                        }
                        catch (Exception ex)
                        {
                            this.Response.Write("读取加密狗信息时发生异常：" + ex.Message);
                            Response.End();
                        }
                        #endregion
                    }

                    if (!isAuthorized)
                    {
                        maxMemberCount = 20000;//最大会员数
                        maxProductCount = 1000;//最大商品数
                    }

                    #region 3、设置默认值
                    // Whatever the dog returned, the ticket is built with modules "1,2,3" and a
                    // shop count of 1. Only customerID and the authorization flag come from the
                    // dog.
                    systemModules = "1,2,3";
                    #endregion
                    maxShopCount = 1;
                    this._SystemTicket = new SystemTicket()
                    {
                        CustomerID = customerID,
                        IsAuthorized = isAuthorized,
                        MaxShopCount = maxShopCount,
                        MaxMemberCount = maxMemberCount,
                        MaxProductCount = maxProductCount,
                        SystemModules = systemModules
                    };

                    if (isAuthorized)
                    {
                        Session["SYSTEM_TICKET"] = _SystemTicket;//系统Ticket缓存起来
                    }
                    #endregion
                }
            }
            else if (this.SystemConfig.BizConfigInfo.System_Auth_Type == "2")
            {
                #region 读取系统配置中的授权码
                string requestHost = this.Request.Url.ToString().Replace(Request.RawUrl, "");
                //从系统配置中，读取授权码
                string authCode = this.SystemConfig.BizConfigInfo.System_Auth_Code;
                bool verifyResult = true;
                // The out parameters overwrite customerID, maxShopCount and systemModules. The
                // last two are then reset below, as in the dog path.
                verifyResult = SoftSecurity.VerifySystemAuthorizationCode(authCode, requestHost, out customerID, out maxShopCount, out systemModules);
                if (!verifyResult)
                {
                    isAuthorized = false;
                }

                // isAuthorized starts true and is cleared only by a failed verification. This
                // ticket is not put in Session, so it is rebuilt on every request.
                if (!isAuthorized)
                {
                    maxMemberCount = 20000;//最大会员数
                    maxProductCount = 1000;//最大商品数
                }

                #region 3、设置默认值
                systemModules = "1,2,3";
                #endregion
                maxShopCount = 1;
                this._SystemTicket = new SystemTicket()
                {
                    CustomerID = customerID,
                    IsAuthorized = isAuthorized,
                    MaxShopCount = maxShopCount,
                    MaxMemberCount = maxMemberCount,
                    MaxProductCount = maxProductCount,
                    SystemModules = systemModules
                };
                #endregion
            }
            #endregion

            #region 向页面上写入相关脚本
            var scriptText = new StringBuilder();
            // JavaScriptStringEncode escapes quotes and control characters so the values cannot
            // end the single-quoted literal early.
            scriptText.Append("var pageName='" + HttpUtility.JavaScriptStringEncode(Request.CurrentExecutionFilePath));
            scriptText.Append("';");
            scriptText.Append("var global_shop_code='" + HttpUtility.JavaScriptStringEncode(ShopCode));
            scriptText.Append("';");
            // A fresh GUID key means each call registers its own script block, and the final true
            // argument makes ASP.NET add the script tags.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), scriptText.ToString(), true);
            #endregion

            // base.OnInit runs last, so the base page and its controls see the user, shop and
            // ticket fields already filled in.
            base.OnInit(e);
        }

        /// <summary>
        /// 转入登录
        /// </summary>
        protected virtual void RedirectAccess()
        {
            // ApplicationPath gives "" at the site root, so the URL becomes "/admin/login.aspx"
            // and not "//admin/login.aspx".
            this.Response.Redirect(this.ApplicationPath + "/admin/login.aspx");
        }
        /// <summary>
        /// 应用程序开始路径
        /// </summary>
        public string ApplicationPath
        {
            get
            {
                string path = System.Web.HttpContext.Current.Request.ApplicationPath;
                // A root application reports "/". Mapping it to "" lets callers always append
                // paths that start with "/", so "/shop" plus "/admin" gives "/shop/admin".
                if (path == "/")
                {
                    path = "";
                }
                return path;
            }
        }
        #endregion
    }
}
