/*
 * Sends a visitor who was sent to log in on to the right login page, based on the ReturnUrl query
 * value. Paths containing /Manage/ go to LoginStart.htm, and all others go to ../Login.aspx. A
 * missing or empty value ends the response with an error message instead.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.WebBase;

namespace PRINENOR.FX.Web.entry
{
	/// <summary>
	/// Login_Redirect 的摘要说明。
	/// </summary>
	public partial class Login_Redirect : BasePage
	{

		protected void Page_Load(object sender, System.EventArgs e)
		{
			string returnUrl = Server.UrlDecode(Request.QueryString["ReturnUrl"]);

			// 未提供原始访问地址
			if(returnUrl == null || returnUrl == "")
			{
				Response.Write("非法操作！");
				Response.End();
				return;
			}

			// 管理目录下的页面跳转到管理登录起始页
			if(returnUrl.IndexOf("/Manage/") != -1)
			{
				// Passing true ends the response here, so the return only guards against code
				// running past the redirect.
				Response.Redirect("LoginStart.htm", true);
				return;
			}

			Response.Redirect("../Login.aspx", true);
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion
	}
}
