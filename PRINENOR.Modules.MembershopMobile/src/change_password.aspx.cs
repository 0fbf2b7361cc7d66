/*
 * Changes the signed-in user's password when the page is requested with act=changepwd, reading the
 * three password fields from the posted form and answering with plain text instead of page markup.
 * Page_Load dispatches on the lower-cased act value, ChangePassword validates the input and calls
 * the user API, and the outcome is sent through ResponseOk or ResponseError, which end the
 * response.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Controls;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using Dalrora.UPMS.Components;
using Dalrora.UPMS.API;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile
{
	public class change_password : BasePage_Admin
	{
		protected HtmlForm Form1;
		protected PRINENOR.Controls.TextBox txtOldPassword;
		protected PRINENOR.Controls.TextBox txtNewPassword;
		protected PRINENOR.Controls.TextBox txtNewPasswordConfirm;
		protected HiddenField hfKey;
		protected PRINENOR.Controls.Hint Hint1;
		protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			string act = Request.QueryString["act"];
			
			// Without act, the page renders normally; with any act value, the request is answered
			// with a short text reply only.
			if(!string.IsNullOrEmpty(act))
			{
				act = act.ToLower();
				bool ifCRUD = false;
				string crudResult = null;
				
				switch(act)
				{
					//修改
					case "changepwd":
					{
						ifCRUD = ChangePassword(out crudResult);
						break;
					}
					default:
					{
						crudResult = "未知的参数值：act=" + act;
						break;
					}
				}
				
				if(ifCRUD)
				{
					ResponseOk();
				}
				else
				{
					ResponseError(crudResult);
				}
				return;
			}
		}
		//更改当前用户的密码
		private bool ChangePassword(out string errorInfo)
		{
			errorInfo = string.Empty;
			string userID = this.UserID;
			string oldPassword = null;
			string newPassword = null;
			string newPasswordConfirm = null;
			try
			{
				// Fields are read by their ClientID keys, so the posting script must send them
				// under those names; a missing field reads as null and fails the checks below.
				oldPassword = Request.Form[txtOldPassword.ClientID];
				newPassword = Request.Form[txtNewPassword.ClientID];
				newPasswordConfirm = Request.Form[txtNewPasswordConfirm.ClientID];
				if (string.IsNullOrEmpty(oldPassword))
				{
					// Validation failures carry a 01| prefix that the exception and API failure
					// messages don't have.
					errorInfo = "01|旧密码不能为空!";
					return false;
				}
				if (string.IsNullOrEmpty(newPassword))
				{
					errorInfo = "01|新密码不能为空!";
					return false;
				}
				// The confirmation is compared exactly, so 'abc' and 'abc ' do not match.
				if (newPassword!=newPasswordConfirm)
				{
					errorInfo = "01|两次输入的新密码不一致!";
					return false;
				}
			}
			catch(Exception ex)
			{
                errorInfo = "数据赋值及校验失败：" + ex.Message;
				return false;
			}
			try
			{
				string failureInfo = null;
				// failureInfo is passed by ref and becomes the reply text when the API returns
				// false.
				bool ifSucceed = Dalrora.UPMS.API.User.ChangeSelfPassword(userID,oldPassword,newPassword,ref failureInfo);
				if(ifSucceed)
				{
					return true;
				}
				else
				{
					errorInfo = failureInfo;
					return false;
				}
			}
			catch(Exception ex)
			{
				errorInfo = "执行处理时发生异常：" + ex.Message;
				return false;
			}
		}
	}
}
