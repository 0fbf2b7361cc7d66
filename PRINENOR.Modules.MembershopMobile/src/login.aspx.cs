/*
 * Handles sign-in. Page_Load confirms the system is installed, sends users who are already
 * authenticated to default.aspx, and otherwise shows a shortened company name. btnSubmit_Click
 * runs its checks in order: the client IP rule from the configuration table, a one-time
 * verification code held in session, user name and password, account state, and a linked employee
 * record. It then writes a login log entry, sets the LoginID and LoginShopCode cookies, saves the
 * sign-in through Passport.SaveAuthInfo and redirects. Each failed check stops with a message in
 * lblLoginInfo.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.FX.Log;
using PRINENOR.FX.Log.Model;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Utils;
using System.Collections.Generic;
using PRINENOR.Modules.MembershopMobile.WebBase;

using Dalrora.UPMS.API;
using Dalrora.UPMS.Components.User;

namespace PRINENOR.Modules.MembershopMobile
{
    public partial class login : BasePage
    {
        /// <summary>
        /// 页面Load事件
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // An empty connection string, or a SYSTEM_ISINSTALLED value other than 1, ends the
            // request with a not-installed message. The ThreadAbortException from Response.End is
            // re-raised after the empty catch, so the stop still takes effect; other errors in
            // this check are ignored and the page continues.
            try
            {
                //判断数据库操作达到判断系统是否已经安装的目的
                string dbConnStr = DBConfig.ConnectionString.Trim();
                if (!string.IsNullOrEmpty(dbConnStr))
                {
                    string check = SystemConfig.BizConfig.GetConfigItemValueFromDB("SYSTEM_ISINSTALLED");
                    if (check != "1")
                    {
                        Response.Write("系统尚未安装！");
                        Response.End();
                    }
                }
                else
                {
                    Response.Write("系统尚未安装！");
                    Response.End();
                }
            }
            catch
            {

            }
            // Passport.Authenticate fills these ref values, but only its true or false result is
            // used here. True redirects to default.aspx and ends the response.
            string operatorID = null;
            string operatorCode = null;
            string companyCode = null;

            //已经在最上层实现登录
            if (Dalrora.UPMS.API.Passport.Authenticate(ref operatorID, ref operatorCode, ref companyCode))
            {
                //跳转到首页首页
                Response.Redirect("default.aspx", true);
            }
            else
            {
                //只显示一次
                if (!Page.IsPostBack)
                {
                    // Names longer than 14 characters are cut to 14 plus '...', so a 20-character
                    // name shows as 17 characters.
                    string compName = SystemInfo.CompanyName;
                    if (!string.IsNullOrEmpty(compName))
                    {
                        if (compName.Length > 14)
                        {
                            compName = compName.Substring(0, 14) + "...";
                        }
                        this.lblCompanyName.Text = compName;
                    }

                }
            }
        }

        /// <summary>
        /// 登录
        /// </summary>
        public void btnSubmit_Click(object sender, EventArgs e)
        {
            if (Page.IsValid == false)
            {
                Response.Write("数据校验未通过！");
                Response.End();
                return;
            }
            #region 判断访问IP授权
            try
            {
                bool allowVisit = false;
                string username = txtUserID.Text.Trim();
                // The user names administrator and admin skip the IP rule; all others are checked
                // against the configuration table.
                if ("administrator" != username && "admin" != username)
                {
                    DataTable dtbLoginSetting = SystemConfig.BizConfig.GetConfigItemDataList();

                    // Each key is read through GetConfigValue, which throws when a key has no row.
                    // The catch below then shows the message and stops the sign-in.
                    string visitLimitByIp = GetConfigValue(dtbLoginSetting, "VISIT_LIMIT_BY_IP");
                    string mode = GetConfigValue(dtbLoginSetting, "VISIT_IPLIMIT_MODE");
                    string iplist = GetConfigValue(dtbLoginSetting, "VISIT_IPLIMIT_LIST");

                    if (visitLimitByIp == "1") //开启了IP限制访问
                    {
                        // The list is lower-cased, and both line breaks and '|' act as separators,
                        // so two lines 'a' and 'b|c' give three entries. Entries are compared to
                        // the client IP exactly, without trimming.
                        iplist = iplist.ToLower().Replace(Environment.NewLine, "|");
                        string[] iplistArray = iplist.Split('|');
                        List<string> iplistData = iplistArray.ToList<string>();
                        string localip = Utils.Net.GetClientIP();

                        // Mode 1 admits only listed clients; any other mode admits everyone except
                        // listed clients.
                        if (mode == "1")//仅允许
                        {
                            if (iplistData.Contains(localip))
                            {
                                allowVisit = true;
                            }
                        }
                        else //禁止
                        {
                            if (!iplistData.Contains(localip))
                            {
                                allowVisit = true;
                            }
                        }
                    }
                    else
                    {
                        allowVisit = true;
                    }
                    if (!allowVisit)
                    {
                        lblLoginInfo.Text = "该客户端未获得系统登录授权！";
                        return;
                    }
                }
            }
            catch (Exception exIPFilter)
            {
                this.lblLoginInfo.Text = "验证IP访问授权时发生异常：" + exIPFilter.Message;
                return;
            }
            #endregion
            try
            {
                #region 验证码验证
                // A missing session entry means no code is available, and the user must refresh to
                // get a new one.
                string verifykeyname = "OPERATOR_LOGIN_IMAGEVERIFYCODE";
                string verifycodeInput = txtVfyCode.Text.Trim();
                if (this.Session[verifykeyname] == null)
                {
                    lblLoginInfo.Text = "验证码已过期，请刷新后重试！";
                    return;
                }
                string sessionVerifyCode = this.Session[verifykeyname].ToString();
                // The code is removed before the case-insensitive comparison, so each issued code
                // allows one attempt, right or wrong.
                this.Session.Remove(verifykeyname);
                if (verifycodeInput.ToLower() != sessionVerifyCode.ToLower())
                {
                    lblLoginInfo.Text = "验证码错误！";
                    return;
                }
                #endregion
                #region 验证用户名与密码，用户状态

                // The password is trimmed like the user name before the credential check.
                string LogonName = txtUserID.Text.Trim();
                string Password = txtPassword.Text.Trim();

                //用户名/密码校验
                if (!Dalrora.UPMS.API.User.CheckUserIDAndPassword(LogonName, Password))
                {
                    lblLoginInfo.Text = "账号或密码错误！";
                    return;
                }

                // Inactive and frozen accounts are rejected; the state is compared with each enum
                // value's integer text.
                string state = string.Empty;
                Dalrora.UPMS.API.User.GetUserState(LogonName, ref state);
                //账户是否激活，是否允许登录
                if (state == UserAccountState.InActive.ToString("d") || state == UserAccountState.Freezed.ToString("d"))
                {
                    lblLoginInfo.Text = "账号已停用！";
                    return;
                }

                #region UPMS用户
                // Only accounts that map to an employee with a non-empty Employee_Code may sign
                // in. That employee's Shop_Code then determines the shop name, the log entry and
                // the cookies.
                string employeeNo = Dalrora.UPMS.API.User.GetUserEmployeeNo(LogonName);
                EmployeeInfo entEmployee = PRINENOR.BizComponents.SystemBasic.DataInterface.Employee.GetEntity(employeeNo);
                if (entEmployee==null||String.IsNullOrEmpty(entEmployee.Employee_Code))
                {
                    lblLoginInfo.Text = "该账户无对应的员工编号，不允许登录系统！";
                    return;
                }
                #endregion

                //操作员的门店简称（即店铺的简称）
                string shopName = new PRINENOR.Modules.Membershop.Core.Business.Basic.Shop().GetEntity(entEmployee.Shop_Code).Shop_Name;

                //记录操作员登录日志
                int loginID;
                string retInfo;
                // The log entry is written before any cookie or sign-in is saved, and the loginID
                // it returns becomes the LoginID cookie.
                bool success = OperatorLoginLog.Add(new OperatorLoginLogInfo()
               {
                   Login_Shop_Code = entEmployee.Shop_Code,
                   Login_Shop_Name = shopName,
                   Login_System = "主系统",
                   Login_IP = Utils.Net.GetClientIP(),
                   Login_DateTime = DateTime.Now,
                   Operator_Code = entEmployee.Employee_Code,
                   Operator_Name = entEmployee.Employee_Name
               }, out loginID, out retInfo);

                // If the log cannot be written, no cookies or sign-in are saved and the user stays
                // on this page.
                if (!success)
                {
                    lblLoginInfo.Text = "记录登录日志失败！";
                }
                else
                { 
                    //保存登录日志Cookie
                    HttpCookie cookie = new HttpCookie("LoginID", loginID.ToString());
                    // Neither cookie is given an expiry, so both last only for the browser
                    // session.
                    Response.AppendCookie(cookie);

                    //保存门店代码
                    HttpCookie cookieLoginShopCode = new HttpCookie("LoginShopCode", entEmployee.Shop_Code);
                    Response.AppendCookie(cookieLoginShopCode);

                    // Keep-session stores a persistent sign-in that expires 10000 days from now,
                    // about 27 years; otherwise the single-argument SaveAuthInfo is used.
                    if (ckbKeepSession.Checked)
                    {
                        //保存登录信息。
                        Dalrora.UPMS.API.Passport.SaveAuthInfo(Passport.AuthType.Persistent, LogonName.ToString(), DateTime.Now.AddDays(10000));
                    }
                    else
                    {
                        //保存登录信息。
                        Dalrora.UPMS.API.Passport.SaveAuthInfo(LogonName.ToString());
                    }

                    //加密狗验证系统是否登录
                    if (SystemConfig.BizConfigInfo.System_Auth_Type == "1")
                    {
                        // When System_Auth_Type is 1 and FindDog returns false, SYSTEM_TICKET is
                        // cleared from session. Errors from FindDog are ignored and sign-in
                        // continues.
                        try
                        {
                            if (SoftDog.FindDog() == false)
                            {
                                this.Session["SYSTEM_TICKET"] = null;
                            }
                        }
                        catch
                        {
                        }
                    }

                    //跳转
                    if (Request.QueryString["ReturnUrl"] != null)
                    {
                        // With a ReturnUrl present, FormsAuthentication.GetRedirectUrl supplies
                        // the target. Both redirects end the response, and the
                        // ThreadAbortException this raises is re-raised after the catch below, so
                        // the redirect still completes.
                        Response.Redirect(FormsAuthentication.GetRedirectUrl(LogonName, false), true);
                    }
                    else
                    {
                        //跳转到工作台页面
                        Response.Redirect("default.aspx", true);
                    }
                }

                #endregion
            }
            catch (Exception exLogin)
            {
                // Errors from any step after the IP check are shown in lblLoginInfo with their
                // message.
                lblLoginInfo.Text = "出现异常：" + exLogin.Message;
            }

        }

        /// <summary>
        /// 获取配置值
        /// </summary>
        /// <param name="dtbConfigData"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            // Returns the ConfigValue of the first row whose ConfigKey equals key. An absent key
            // leaves the Select result empty, and indexing [0] throws IndexOutOfRangeException.
            return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
        }
    }
}
