/*
 * Base page for the member center. OnInit first stops the request when the software level is "1"
 * or the member center is disabled, then checks that a member is logged in. Login state comes from
 * a cookie holding a member ID and a secret. The member record is cached in the session, and the
 * cookie's secret must match a hash built from that record's password, or from the last six digits
 * of the mobile number. Pages then read MemberID and MemberName, which are set only after that
 * check passes. The CreateServerActResult overloads build "1|..." or "0|..." reply strings.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using static PRINENOR.FX.Core.SystemInfo ;
using PRINENOR.FX.WebBase ;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MyCenter.WebBase 
{
	/// <summary>
	/// 后台操作基类
	/// 版本：1.0
	/// 日期：2014-3-7
	/// </summary>
	public class BasePage : FX.WebBase.BasePage
	{
		#region 关于会员登录的属性
		/// <summary>
		/// Set from the cookie before GetMemberInfo runs, then overwritten with the ID from the
		/// verified member record.
		/// </summary>
		private string memberID = "";
		/// <summary>
		/// 获取当前登录会员ID
		/// </summary>
		protected string MemberID
		{
			get
			{
				return this.memberID;
			}
		}

		private string memberName = "";
		/// <summary>
		/// 获取当前登录会员名称
		/// </summary>
		protected string MemberName
		{
			get
			{
				return this.memberName;
			}
		}
		#endregion


		/// <summary>
		/// 根目录
		/// </summary>
		protected virtual string RootPath
		{
		    get
			{
				return "/mycenter";
			}
		}
		
		/// <summary>
		/// 移动端根目录
		/// </summary>
		protected virtual string RootPath_Mobile
		{
		    get
			{
				// Both this path and LoginPageURL are built from RootPath, so overriding RootPath
				// also moves the mobile root and the login page.
				return RootPath + "/mobile";
			}
		}
		
		/// <summary>
		/// 设置或获取未登陆登陆跳转至登陆页面URL
		/// </summary>
		protected virtual string LoginPageURL
		{
		    get
			{
				return RootPath + "/login.aspx" ;
			}
		}

        /// <summary>
        /// 页面初始化
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // The base initialisation runs before any of the checks below.
            base.OnInit(e);

            // At software level "1", the page shows only the function-limit note and the response
            // ends.
            if (SoftInfo.SoftLevel == "1")
            {
                this.ShowSoftFunctionLimitNote(SoftInfo.SoftLevelName);
                this.Response.End();
            }

            if (!this.SystemConfig.BizConfigInfo.MyCenter_Enabled)
            {
                this.Response.Write("会员中心已关闭！");
                this.Response.End();
            }

			#region 会员登录信息的处理过程
			// Exposes the current page path to client script as pageName. A new GUID is used as
			// the key, so this registration never collides with another.
			string script = "var pageName='" + this.Request.CurrentExecutionFilePath + "';";
			this.Page.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), script, true);
            //1.获取Cookie
			HttpCookie mycenterCookie = this.Request.Cookies["YINGSMMS_MYCENTER"];
			//1.1.Cookie不存在，跳转登陆页面
			if (mycenterCookie == null)
			{
				// With no login cookie, the request is sent to the login page and execution ends.
				Response.Redirect(LoginPageURL, true);
				return ;
			}						
			// The cookie value is split on '|': the first part is the member ID and the second is
			// the secret. A value without '|' makes the second index throw.
			string memberID = mycenterCookie.Value.Split(new char[] { '|' })[0];
			string secret = mycenterCookie.Value.Split(new char[] { '|' })[1];

			//2.Cookie不为空，在session中查找memberinfo
			//2.1.如果已经存在，则使用；
			//2.2.如果不存在，则重新采集
			MemberBasicInfo memberInfo = (MemberBasicInfo)Session["MEMBER_LOGININFO"];
			// The member record is loaded only when the session has none. It must come after
			// memberID is set, because GetMemberInfo reads that field.
			if (memberInfo == null)
			{
				this.memberID = memberID;
				memberInfo = GetMemberInfo();
				Session["MEMBER_LOGININFO"] = memberInfo;
			}
			//3.判断Cookie的合法性
			if (!CheckSecret(memberInfo, secret))
			{
				// A secret that does not match sends the member to the login page, even when a
				// member record is cached in the session.
				Response.Redirect(LoginPageURL, true);
				return ;
			}
			//4.赋值，供页面访问
			this.memberID = memberInfo.MemberID;
			// Pages see the ID and name from the verified member record, not the raw cookie text.
			this.memberName = memberInfo.MemberName;
			#endregion
		}

		/// <summary>
		/// 判断Cookie值的合法性
		/// </summary>
		/// <param name="memberInfo"></param>
		/// <param name="secret"></param>
		private bool CheckSecret(MemberBasicInfo memberInfo, string secret)
		{
			// Builds the expected secret and compares it with the cookie's secret, using an exact,
			// case-sensitive string comparison.
			string passWord = "";
			//取登录密码，如果密码为空，则默认取手机号后六位做密码，再加密
			if (string.IsNullOrEmpty(memberInfo.Password))
			{
				string mobileNo = memberInfo.MobileNo;
				string temp = string.Empty;
				// A mobile number of six characters or fewer leaves temp empty, so the MD5 hash of
				// an empty string is used.
				if (mobileNo.Length > 6)
				{
					temp = mobileNo.Remove(0, mobileNo.Length - 6);
				}
				passWord = SecurityHelper.Encrypt(temp, CryptProvider.MD5);
			}
			else
			{
				passWord = memberInfo.Password;
			}
			// The expected secret is the MD5 hash of the password followed by '|' and a fixed
			// suffix.
			string orgSecret = SecurityHelper.Encrypt(passWord+"|www.dalrora.com", CryptProvider.MD5);
				
			if (orgSecret == secret)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 当memberInfo为空时，获取memberinfo
		/// </summary>
		protected virtual MemberBasicInfo GetMemberInfo()
		{
			// Reads the member whose ID is in memberID, which OnInit sets from the cookie before
			// calling this method.
			return Member.GetEntity(this.memberID);
		}

		/// <summary>
		/// 获得会员级别
		/// </summary>
		/// <param name="levelCode"></param>
		/// <returns></returns>
		protected virtual MemberLevelDictInfo GetMemberLevelInfo(string levelCode)
		{
			return MemberLevelDict.GetEntity(levelCode);
		}
		
		/// <summary>
		/// 创建服务端过程调用的结果字符串。
		/// </summary>
		/// <param name="resultDesc">描述</param>
		/// <param name="result">结果</param>
		/// <returns></returns>
		protected string CreateServerActResult(string resultDesc, bool result)
		{
			// Produces "1|desc" on success and "0|desc" on failure.
			if (result)
			{
				return "1|" + resultDesc;
			}
			else
			{
				return "0|" + resultDesc;
			}
		}

		/// <summary>
		/// 创建服务端过程调用的结果字符串。
		/// </summary>
		/// <param name="resultDesc">描述</param>
		/// <param name="customArg">自定义参数</param>
		/// <param name="result">结果</param>
		/// <returns></returns>
		protected string CreateServerActResult(string resultDesc, bool result,string customArg)
		{
			// The custom argument is appended only on success. For example, ("Saved", true, "42")
			// gives "1|Saved|42", while a failure gives just "0|Saved".
			if (result)
			{
				return "1|" + resultDesc + "|"+customArg;
			}
			else
			{
				return "0|" + resultDesc;
			}
		}
	}
}
