/*
 * Code-behind for the staff login page. Page_Load sends the user to the install wizard when no
 * connection string is set or SYSTEM_ISINSTALLED is not "1". It also stores a theme from the query
 * string in a cookie, sends still-authenticated users to frame_s_v2.aspx, and loads the company
 * name for the license type, disabling the form if that fails. btnSubmit_Click checks the
 * password, account state and shop limit, then saves the login ticket. It also requires an
 * employee record, writes a login log entry and sets the LoginID and LoginShopCode cookies before
 * redirecting.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Dalrora.UPMS.API;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.Log;
using PRINENOR.FX.Log.Model;

using PRINENOR.Modules.ObneVel.Core;
using static PRINENOR.Modules.ObneVel.Core.Config.SystemConfig;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;
using PRINENOR.FX.Core.Config;
using SystemInfo = PRINENOR.FX.Core.SystemInfo;
using SoftInfo = PRINENOR.FX.Core.SystemInfo.SoftInfo;

namespace PRINENOR.FX.Web.entry
{
    public partial class login : BasePage  
    {
        /// <summary>
        /// Set to true only when MYCENTER_ENABLED reads "1"; it stays false on any other value or
        /// when reading the setting fails.
        /// </summary>
        public bool myCenterEnabled;
        private string vfyCode = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // 判断系统是否已安装
            try
            {
                // Any exception in this block, such as a database that cannot be reached while
                // reading the setting, is swallowed by the empty catch and the login page keeps
                // loading.
                if (!string.IsNullOrEmpty(DBConfig.ConnectionString.Trim())) // 如果本地连接字符串不为空
                {
                    string systemIsInstalled;
                    systemIsInstalled = BizConfig.GetConfigItemValueFromDB("SYSTEM_ISINSTALLED"); // 获取系统是否已安装（IsInstalled）属性
                    if (systemIsInstalled != "1")
                    {
                        // Redirect with endResponse true ends the request by throwing
                        // ThreadAbortException; the empty catch sees it, but the runtime raises it
                        // again at the end of the catch, so the redirect still happens and the
                        // return is not reached.
                        this.Response.Redirect("../install/default.aspx", true);
                        return;
                    }
                }
                else // 如果本地连接字符串为空，跳转到系统安装向导过程的开始
                {
                    this.Response.Redirect("../install/default.aspx", true);
                    return;
                }
            }
            catch
            { }

            //会员中心是否开启
            try
            {
                string isEnabled;
                isEnabled = BizConfig.GetConfigItemValueFromDB("MYCENTER_ENABLED"); // 获取会员中心开启状态（是否开启会员中心）

                if (isEnabled == "1")
                {
                    myCenterEnabled = true;
                }
            }
            catch
            { }

            // 更改主题
            string themeName = Request.QueryString["theme"];
            string themeFromCookie = String.Empty;

            if (!string.IsNullOrEmpty(themeName))
            {
                // Only "default" and "orange" are accepted; any other value, for example
                // ?theme=blue, is stored as "default".
                if (themeName == "default" || themeName == "orange") // 如果主题名称为default或orange
                {
                    themeFromCookie = themeName;
                }
                else // 如果主题名称不为default或orange
                {
                    themeFromCookie = "default";
                }

                // 设置Cookie
                HttpCookie themeCookie=new HttpCookie("ThemeName");
                themeCookie.Value = themeFromCookie;
                // DateTime.MaxValue keeps the theme cookie with no practical expiry.
                themeCookie.Expires = DateTime.MaxValue;
                Response.Cookies.Add(themeCookie);
                
                // CurrentExecutionFilePath carries no query string, so the reloaded page has no
                // ?theme= and this block does not run again.
                Response.Redirect(Request.CurrentExecutionFilePath, true);
            }


            ////======================已登录的情况，即保持登录===========================
            string userName = null;
            string operatorOfUD = null;
            string expDateAndTime = null;

            // 如果已通过验证：直接进入系统（框架页）
            if (Passport.Authenticate(ref userName, ref operatorOfUD, ref expDateAndTime))
            {
                // A successful Passport.Authenticate means an earlier login still counts, so the
                // form is skipped.
                this.Response.Redirect("frame_s_v2.aspx", true);
            }
            ////=======================已登录的情况=======================================

            // 增加判断是否允许登录的商家登录版
            try
            {
                // All three accepted branches load COMPANY_NAME into SystemInfo.CompanyName, a
                // static member reached through the type alias and shared by every request; only
                // an unknown license type value throws here.
                if (SoftInfo.SoftLicenseType == "1") // 如果是试用版授权
                {
                    SystemInfo.CompanyName = BizConfig.GetConfigItemValueFromDB("COMPANY_NAME"); // 重新赋值SystemName为数据库中该账号对应的商家专属名称
                }
                else if (SoftInfo.SoftLicenseType == "2")  // 如果是正式用户授权
                {
                    if (SoftInfo.SoftLevel == "1" || SoftInfo.SoftLevel == "99")  // 如果是单机版
                    {
                        SystemInfo.CompanyName = BizConfig.GetConfigItemValueFromDB("COMPANY_NAME"); // 重新赋值SystemName为数据库中该账号对应的商家专属名称
                    }
                    else // 如果是其他版本（企业版）
                    {
                        SystemInfo.CompanyName = BizConfig.GetConfigItemValueFromDB("COMPANY_NAME"); //  重新赋值SystemName为数据库中该账号对应的商家专属名称
                    }
                }
                else
                {
                    throw new Exception("未知的软件授权类型：" + SoftInfo.SoftLicenseType);
                }
            }
            catch (Exception ex)
            {
                // A database error or an unknown license type disables the whole form and shows
                // the message, so no login is possible until this step succeeds.
                lblLoginInfo.Text = ex.Message;
                txtUserID.Enabled = false;
                txtPassword.Enabled = false;
                btnSubmit.Enabled = false;
                return;
            }
            
            // 显示公司名称
            if (!Page.IsPostBack)
            {
                string companyNameStr = SystemInfo.CompanyName;
                if (!String.IsNullOrEmpty(companyNameStr))
                {
                    // Names over 14 characters are cut to their first 14 plus "...", so a
                    // 20-character name shows as 17 characters.
                    if (companyNameStr.Length > 14)
                    {
                        companyNameStr = companyNameStr.Substring(0, 14) + "...";
                    }
                    lblCompanyName.Text = companyNameStr;
                }
            }
        }

        // 登录按钮
        public void btnSubmit_Click(object sender, EventArgs e)
        {
            // The page validators must pass; otherwise the response ends with a plain-text message
            // instead of showing the form again.
            if (this.Page.IsValid)
            {
            }
            else
            {
                Response.Write("数据校验未通过！");
                Response.End();
                return;
            }
            
            try
            {
                string userID = txtUserID.Text.Trim();
                string password = txtPassword.Text.Trim();

                // 如果用户名密码无效
                if (!Dalrora.UPMS.API.User.CheckUserIDAndPassword(userID, password))
                {
                    // The same message covers an unknown account and a wrong password.
                    lblLoginInfo.Text  = "账号或密码错误！";
                    return;
                }

                // 如果有效性过期
                string userState = string.Empty;
                Dalrora.UPMS.API.User.GetUserState(userID, ref userState);
                // ToString("d") turns each enum member into its numeric value as text, so
                // userState is compared as a number string; frozen and inactive accounts are both
                // refused.
                if (userState == Dalrora.UPMS.Components.User.UserAccountState.Freezed.ToString("d") || userState == Dalrora.UPMS.Components.User.UserAccountState.InActive.ToString("d"))
                {
                    lblLoginInfo.Text = "账号已停用！";
                    return;
                }

                // 判断门店数量是否超限
                int cntOfShopDict;
                // An empty filter counts every shop; login is refused only when the total exceeds
                // the license limit, so a count equal to it still passes.
                cntOfShopDict = new ShopDict().GetDataListCnt("");

                if (cntOfShopDict > SoftInfo.LimitMaxShopCount)
                {
                    lblLoginInfo.Text = "该版本的软件最多只能拥有 " + SoftInfo.LimitMaxShopCount.ToString() + " 个门店！";
                    return;
                }

                // 保存登录凭证
                if (this.ckbKeepSession.Checked)
                {
                    // Persistent tickets are dated seven days from now; without the checkbox the
                    // overload taking only the user ID is used.
                    Passport.SaveAuthInfo(Passport.AuthType.Persistent, userID.ToString(), DateTime.Now.AddDays(7));
                }
                else
                {
                    Passport.SaveAuthInfo(userID.ToString());
                }

                // 获取该登录账号的用户对应的员工编号及门店编号
                string employeeCode = Dalrora.UPMS.API.User.GetUserEmployeeNo(userID);
                EmployeeInfo employeeInfo = new Employee().GetEntity(employeeCode);
                // The login ticket is already saved at this point, so each later refusal calls
                // Passport.Logout to undo it before returning.
                if (employeeInfo == null || string.IsNullOrEmpty(employeeInfo.Employee_Code))
                {
                    lblLoginInfo.Text = "该账户无对应的员工编号，不允许登录系统！";
                    Passport.Logout();
                    return;
                }
                // The shop name is looked up from the employee's shop code and copied into the
                // login log.
                string shopName = new ShopDict().GetEntity(employeeInfo.Shop_Code).Shop_Name;

                int rstLoginOperatorLogIdValue = 0; // 登录表记录表唯一编号存储的变量
                string errMsg = null;
                bool blRst;

                // 保存执行登录的登录批次
                OperatorLoginLogInfo OperatorLoginLogInfo_Obj = new OperatorLoginLogInfo();
                OperatorLoginLogInfo_Obj.Login_Shop_Code = employeeInfo.Shop_Code;
                OperatorLoginLogInfo_Obj.Login_Shop_Name = shopName;
                OperatorLoginLogInfo_Obj.Login_System = "主系统";
                OperatorLoginLogInfo_Obj.Login_IP = Net.GetClientIP();
                OperatorLoginLogInfo_Obj.Login_DateTime = DateTime.Now;
                OperatorLoginLogInfo_Obj.Operator_Code = employeeInfo.Employee_Code;
                OperatorLoginLogInfo_Obj.Operator_Name = employeeInfo.Employee_Name;
                // Add returns the new log record's ID through rstLoginOperatorLogIdValue, which
                // becomes the LoginID cookie below; errMsg is not shown to the user.
                blRst = OperatorLoginLog.Add(OperatorLoginLogInfo_Obj, out rstLoginOperatorLogIdValue, out errMsg);
                if (blRst == false)
                {
                    lblLoginInfo.Text = "记录登录日志失败！";
                    Passport.Logout();
                    return;
                }


                // Login_Operator_Id
                HttpCookie theLoginIdCookie = new HttpCookie("LoginID", rstLoginOperatorLogIdValue.ToString());
                // Neither cookie gets an Expires value, so both are session cookies.
                Response.AppendCookie(theLoginIdCookie);


                // Login_Shop_Code
                HttpCookie shopCodeCookie = new HttpCookie("LoginShopCode", employeeInfo.Shop_Code);
                Response.AppendCookie(shopCodeCookie);

                // 登录成功，如果已经请求过其他页面，则自动跳转回原始页
                if (Request.QueryString["ReturnUrl"] != null)
                {
                    // GetRedirectUrl gives back the page named by ReturnUrl, so the user lands on
                    // the page first requested.
                    Response.Redirect(FormsAuthentication.GetRedirectUrl(userID, false), true);
                }
                else
                {
                    Response.Redirect("frame_s_v2.aspx", true);
                }
            }
            catch (Exception ex)
            {
                // The redirects above end the request with ThreadAbortException, which this catch
                // also receives; the runtime re-raises it afterwards, so the label text set here
                // does not stop the redirect.
                lblLoginInfo.Text = "出现异常：" + ex.Message;
            }
        }
    }
}
