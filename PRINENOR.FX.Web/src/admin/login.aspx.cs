/*
 * Admin login page. On load it checks that the system is installed and applies a theme chosen by
 * query string. It then sends an already authenticated user to entry.aspx; otherwise it fills the
 * form and checks the technical-service period, which can disable the submit button. On submit it
 * runs its checks in a fixed order: IP list, single-use verify code, run mode, password, account
 * state, then employee record. If all pass, it writes a login log, sets the LoginID and
 * LoginShopCode cookies, saves the Passport credential and redirects. Each failed check sets
 * lblLoginInfo and returns, so later steps never run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using System.Drawing;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using static PRINENOR.FX.Core.Config.SystemConfig;
using Dalrora.UPMS.API;

namespace PRINENOR.FX.Web.admin
{
	public class login : BasePage
	{
		/// <summary>
		/// Both flags stay false when reading BizConfigInfo throws, because the catches below are
		/// empty.
		/// </summary>
		public bool myCenterEnabled = false;
		public bool memberRegEnabled = false;

		protected HtmlForm form1;
		protected Literal ltNoteMsg;
		protected Label lblCompanyName;
		protected TextBox txtUserID;
		protected RequiredFieldValidator rfvUserID;
		protected RegularExpressionValidator revUserID;
		protected TextBox txtPassword;
		protected RequiredFieldValidator rfvPassword;
		protected TextBox txtVfyCode;
		protected RequiredFieldValidator RequiredFieldValidator1;
		protected CheckBox ckbKeepSession;
		protected Button btnSubmit;
		protected Label lblLoginInfo;
		protected ValidationSummary ValidationSummary1;
		protected System.Web.UI.WebControls.Image imgQRCode;

		protected void Page_Load(object sender, EventArgs e)
		{
		    try
			{
				// A blank connection string, or a SYSTEM_ISINSTALLED value other than "1",
				// redirects to the installer. The thread abort from Redirect is rethrown past the
				// empty catch. Other errors, such as a failed database read, are ignored and
				// loading continues.
				if (!String.IsNullOrEmpty(DBConfig.ConnectionString.Trim()))
				{
					string sysIsInstalled = BizConfig.GetConfigItemValueFromDB("SYSTEM_ISINSTALLED");
					if (sysIsInstalled != "1")
					{
						Response.Redirect("../install/default.aspx", true);
					}
				}
				else
				{
					Response.Redirect("../install/default.aspx", true);
				}		
			}
			catch { }
            try
            {
				myCenterEnabled = SystemConfig.BizConfigInfo.MyCenter_Enabled;
            }
            catch { }
			try
			{
				memberRegEnabled = SystemConfig.BizConfigInfo.Member_Reg_Enabled;
			}
			catch { }

            string themeName = Request.QueryString["theme"];
            string theme_value = "default";
			// The theme value is lowercased and kept only if it is default, orange or spring:
			// ?theme=Spring stores spring, while ?theme=blue stores default. The page then reloads
			// its bare path, which drops the query string so this branch does not run again.
			if (!string.IsNullOrEmpty(themeName))
			{
				themeName = themeName.ToLower();
				if (themeName == "default" || themeName == "orange" || themeName == "spring")
				{
					theme_value = themeName;
				}
				else
				{
					theme_value = "default";
				}
				HttpCookie themeCookie = new HttpCookie("ThemeName");
				themeCookie.Value = theme_value;
				themeCookie.Expires = DateTime.MaxValue;
				Response.Cookies.Add(themeCookie);
				Response.Redirect(Request.CurrentExecutionFilePath, true);
			}
			else {
				string uid = null;
				string name = null;
				string type = null;
				if (Passport.Authenticate(ref uid, ref name, ref type))
				{
					Response.Redirect("entry.aspx", true);
				}
				else
				{
					if (!this.Page.IsPostBack) {
						// Removing RawUrl from the full URL leaves the scheme, host and port,
						// which form the base for the absolute QR-code and member-login links.
						string requestBaseUrl = Request.Url.ToString().Replace(Request.RawUrl, "");
						string memberLoginUrl = requestBaseUrl+  "/modules/membershop/mobile/login.aspx";
						this.imgQRCode.ImageUrl = requestBaseUrl + "/admin/QRCodeCreator.aspx?content="+ memberLoginUrl;
						string companyName = SystemInfo.CompanyName;
						if (!string.IsNullOrEmpty(companyName))
						{
							// A 20-character name keeps its first 14 characters plus "...", 17
							// characters in all.
							if (companyName.Length > 14)
							{
								companyName = companyName.Substring(0, 14) + "...";
							}
							this.lblCompanyName.Text = companyName;
						}
						if (SoftDog.FindDog())
						{
							this.lblLoginInfo.Text = "<font color='green'>加密狗已插入.</font>";
						}
					}

					try
					{

						// The stored value decrypts to begin~end. A failed decryption, a missing
						// '~' (dates[1] out of range) or an unparseable date all land in the
						// catch, which disables login and shows the error.
						string servcieDateRange = this.SystemConfig.BizConfigInfo.TechnicalService_Date_Range;

						string servcieDateRangeText = SecurityHelper.Decrypt(servcieDateRange, CryptProvider.Rijndael);
						

						string[] dates = servcieDateRangeText.Split('~');

						DateTime serviceBeginDate = DateTime.Parse(dates[0]);
						DateTime serviceEndDate = DateTime.Parse(dates[1]);

						if (serviceBeginDate >= DateTime.Now)
						{
							this.ltNoteMsg.Text = "系统不在服务期内，暂不能使用！";
							this.btnSubmit.Enabled = false;
						}

						if (serviceEndDate <= DateTime.Now)
						{
							this.ltNoteMsg.Text = this.SystemConfig.BizConfigInfo.TechnicalService_Expired_NoteMsg.Replace("{ServiceEndDate}", dates[1]);
							// After the end date the button is disabled, unless
							// TechnicalService_Expired_SystemLimit equals one particular value.
							if (this.SystemConfig.BizConfigInfo.TechnicalService_Expired_SystemLimit != "dalrora.com")
							{
								this.btnSubmit.Enabled = false;
							}
						}
						else if ((serviceEndDate - DateTime.Today).TotalDays <= 30)
						{
							// Example: an end date 20 days after today gives TotalDays of 20,
							// which is at most 30, so the expiring note shows and login stays
							// enabled.
							this.ltNoteMsg.Text = this.SystemConfig.BizConfigInfo.TechnicalService_Expiring_NoteMsg.Replace("{ServiceEndDate}", dates[1]);
						}
					}
					catch (Exception ex)
					{
						this.btnSubmit.Enabled = false;
						this.lblLoginInfo.ForeColor = Color.Red;
						this.lblLoginInfo.Text = "解析“服务期限”日期字符串失败：" + ex.Message;
					}
				}
			}
		}

		public void btnSubmit_Click(object sender, EventArgs e)
		{
			if (!this.Page.IsValid)
			{
				Response.Write("数据校验未通过！");
				Response.End();
				return;
			}
			try
			{
				//验证ip 20120907 begin
				bool accessLegal = false;
				string loginAccount = txtUserID.Text.Trim();
				// Only the exact names admin or administrator, trimmed and case-sensitive, skip
				// the IP check.
				if (!("administrator" == loginAccount || "admin" == loginAccount))  //首次使用系统可能会有IP的限制，管理员账户可跳过IP限制。
				{
					// A config key missing from the table makes GetConfigValue throw, and the
					// catch below reports that as an IP-authorization error.
					DataTable configData = BizConfig.GetConfigItemDataList();

					string VISIT_LIMIT_BY_IP = GetConfigValue(configData, "VISIT_LIMIT_BY_IP");
					string VISIT_IPLIMIT_MODE = GetConfigValue(configData, "VISIT_IPLIMIT_MODE");

                    string VISIT_IPLIMIT_LIST = GetConfigValue(configData, "VISIT_IPLIMIT_LIST");

					if (VISIT_LIMIT_BY_IP == "1") //进行访问IP地址检查
					{
						// Entries may be one per line or pipe-separated, and the client IP must
						// equal an entry exactly. Mode "1" is an allow list; any other mode is a
						// deny list.
						VISIT_IPLIMIT_LIST = VISIT_IPLIMIT_LIST.ToLower().Replace("\r\n", "|");
						string[] IP_LIST = VISIT_IPLIMIT_LIST.Split('|');
						List<string> listIP = IP_LIST.ToList<string>();
						string clientIP = Net.GetClientIP();
						if (VISIT_IPLIMIT_MODE == "1")
						{
							if (listIP.Contains(clientIP))
							{
								accessLegal = true;
							}
						}
						else {
							if (!listIP.Contains(clientIP))
							{
								accessLegal = true;
							}
						}
					}
					else {
						accessLegal = true;
					}
					if (!accessLegal)
					{
						this.lblLoginInfo.Text = "该客户端未获得系统登录授权！";
						return;
					}
				}

				//验证ip 20120907 end
			}
			catch (Exception ex)
			{
				this.lblLoginInfo.Text = "验证IP访问授权时发生异常：" + ex.Message;
				return;
			}

			try
			{
				string imgSessionKey = "OPERATOR_LOGIN_IMAGEVERIFYCODE";
				string reqVerifyCode = txtVfyCode.Text.Trim();
				// The code is removed as soon as it is read, so each image code serves exactly one
				// attempt, right or wrong. The comparison ignores case.
				if (this.Session[imgSessionKey] == null)
				{
					this.lblLoginInfo.Text = "验证码已过期，请刷新后重试！";
					return;
				}
				string sessionVerifyCode = this.Session[imgSessionKey].ToString();
				this.Session.Remove(imgSessionKey);
				if (reqVerifyCode.ToLower() != sessionVerifyCode.ToLower())
				{
					this.lblLoginInfo.Text = "验证码错误！";
					return;
				}

				string account = txtUserID.Text.Trim();
				string password = txtPassword.Text.Trim();
				//验证操作员是否有权限登录系统——系统运行模式控制 20130422 begin
				try
				{
					// Modes 1 and 2 admit everyone, mode 3 admits only admin and administrator,
					// and mode 4 admits only administrator. Any other value admits everyone, and a
					// read error blocks login.
					string sysmode = BizConfig.GetConfigItemValueFromDB("SYSTEM_RUN_MODE");
					if ((sysmode == "1") || (sysmode == "2"))
					{ //所有人都可以登陆系统操作 
					}
					else if (sysmode == "3")
					{  //只有管理员可以登陆系统操作

						if (account != "admin" && account != "administrator")
						{
							this.lblLoginInfo.Text = "系统正在维护中，只有管理员可以登陆！";
							return;
						}
					}
					else if (sysmode == "4")
					{  //系统维护，只有administrator可以登陆系统操作。

						if (account != "administrator")
						{
							this.lblLoginInfo.Text = "系统正在维护中，暂时不能登陆！";
							return;
						}
					}
				}
				catch (Exception ex) 
				{
					this.lblLoginInfo.Text = "验证系统运行模式时发生异常：" + ex.Message;
					return;
				}
				//验证操作员是否有权限登录系统——系统运行模式控制 20130422 end

				if (Dalrora.UPMS.API.User.CheckUserIDAndPassword(account, password) == false)
				{
					this.lblLoginInfo.Text = "账号或密码错误！";
					return;
				}

				string accountState = string.Empty;//账号状态
                Dalrora.UPMS.API.User.GetUserState(account,ref accountState);

				// The state comes back as a numeric string and is compared with the enum values
				// formatted by "d".
				if (accountState == Dalrora.UPMS.Components.User.UserAccountState.InActive.ToString("d") || accountState == Dalrora.UPMS.Components.User.UserAccountState.Freezed.ToString("d"))
				{
					this.lblLoginInfo.Text = "账号已停用！";
					return;
				}

				string employeeNo = Dalrora.UPMS.API.User.GetUserEmployeeNo(account); 
                var employeeInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.Employee.GetEntity(employeeNo);
				// The account must map to an employee that has a code; an employee whose Status
				// equals the Dimission value, written as digits, is refused next.
				if (employeeInfo == null || string.IsNullOrEmpty(employeeInfo.Employee_Code))
				{
					this.lblLoginInfo.Text = "该账户无对应的员工编号，不允许登录系统！";
					return;
				}
				else if (employeeInfo.Status == ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.EmployeeStatus.Dimission).ToString("d"))
				{
					this.lblLoginInfo.Text = "已离职员工禁止登录系统！";
					return;
				}

				string shopName = new Shop().GetEntity(employeeInfo.Shop_Code).Shop_Name;

				//记录登录日志
				int logID = 0;
				string logErrMsg = null;
				PRINENOR.FX.Log.Model.OperatorLoginLogInfo loginLogInfo = new PRINENOR.FX.Log.Model.OperatorLoginLogInfo();
				loginLogInfo.Login_Shop_Code = employeeInfo.Shop_Code;
				loginLogInfo.Login_Shop_Name = shopName;
				loginLogInfo.Login_System = "主系统";
				loginLogInfo.Login_IP = Net.GetClientIP();
				loginLogInfo.Login_DateTime = DateTime.Now;
				loginLogInfo.Operator_Code = employeeInfo.Employee_Code;
				loginLogInfo.Operator_Name = employeeInfo.Employee_Name;
				// Logging happens before any cookie or credential is written, so a failed log
				// write leaves the user signed out. The ID returned here becomes the LoginID
				// cookie.
				bool logSuccess = PRINENOR.FX.Log.OperatorLoginLog.Add(loginLogInfo, out logID, out logErrMsg);

				if (!logSuccess)
				{
					this.lblLoginInfo.Text = "记录登录日志失败！";
					return;
				}

				// 将主系统的登录编号保存到Cookie中。
				HttpCookie cookieLoginID = new HttpCookie("LoginID", logID.ToString());
				Response.AppendCookie(cookieLoginID);


				HttpCookie cookieLoginShopCode = new HttpCookie("LoginShopCode", employeeInfo.Shop_Code);
				Response.AppendCookie(cookieLoginShopCode);

				// Keep-session saves an AllRange credential valid for 7 days; otherwise the
				// single-argument overload is used.
				if (ckbKeepSession.Checked)
				{
					Passport.SaveAuthInfo(Passport.AuthType.AllRange, account.ToString(), DateTime.Now.AddDays(7));
				}
				else { 
					Passport.SaveAuthInfo(account.ToString());
				}


				//增加SN序列号验证
				if (this.SystemConfig.BizConfigInfo.System_Auth_Type == "1")
				{
					try
					{
						// With auth type "1", a missing SoftDog clears SYSTEM_TICKET; errors from
						// this check are ignored and login proceeds.
						if (!SoftDog.FindDog())
						{
							this.Session["SYSTEM_TICKET"] = null;
						}
					}
					catch { }
				}

				if(Request.QueryString["ReturnUrl"] != null) {
					// GetRedirectUrl returns the ReturnUrl from the query string. The abort raised
					// by Redirect is rethrown past the catch below, so the redirect completes.
					Response.Redirect(FormsAuthentication.GetRedirectUrl(account, false), true);
				}
				else{
					Response.Redirect("entry.aspx", true);
				}

			}
			catch (Exception ex)
			{
				this.lblLoginInfo.Text = "出现异常：" + ex.Message;
			}
		}

		private string GetConfigValue(DataTable dtbConfigData, string key)
		{
			// Single quotes are doubled, so the key O'K filters as ConfigKey='O''K'. When no row
			// matches, [0] throws.
			return dtbConfigData.Select("ConfigKey='" + (key ?? string.Empty).Replace("'", "''") + "'")[0]["ConfigValue"].ToString();
		}
	}
}
