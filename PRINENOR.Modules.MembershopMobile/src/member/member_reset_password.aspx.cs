/*
 * Lets an operator set a new password for one member in two steps. A plain request with MemberID
 * in the query string loads the member and stores its ID in the hidden field hfKey. The form then
 * posts with act=save, and ResetPassword reads hfKey and both password boxes from the form, checks
 * them and calls Member.UpdatePasswordByOperator with the base page's EmployeeID, EmployeeName,
 * ShopCode and ShopName. The outcome goes back through ResponseOk or ResponseError instead of a
 * rendered page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.member
{
	public class member_reset_password : BasePage_Admin 
	{
		public MemberBasicInfo memberInfo;
		public int flag = 0;
		
		private string memberID = "";
		
		protected HtmlForm Form1;
		protected PRINENOR.Controls.TextBox txtNewPassword;
		protected PRINENOR.Controls.TextBox txtNewPasswordConfirm;
		protected HiddenField hfKey;
		
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			string act = Request.QueryString["act"];
			
			if(!string.IsNullOrEmpty(act))
			{
				// act is lowercased before matching, so Save, SAVE and save all reach
				// ResetPassword.
				act = act.ToLower();
				
				bool ifCRUD = false;
				int logID = 0;
				string crudResult = null;
				
				switch(act)
				{
					
					case "save":
					{
						ifCRUD = ResetPassword(out logID, out crudResult);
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
				
				// Every request that carries act stops here, so the member lookup below runs only
				// for the page itself.
				return;
			}
			
				
			//获取会员ID
			memberID = context.GetStringFromQueryString("MemberID");
			//验证
			if (String.IsNullOrEmpty(memberID))
			{
				Response.Write("参数[memberID]的值无效！");
				// Response.End stops the request here, so an empty MemberID never reaches the
				// lookup.
				Response.End();
			}



			//如果没回传过来
			if(!this.Page.IsPostBack)
			{
				memberInfo = Member.GetEntity(memberID);
				if(string.IsNullOrEmpty(memberInfo.MemberID))
				{
					Response.Write("该会员不存在或已经删除!");
					Response.End();
				}

				// ResetPassword takes the member ID only from the posted hfKey value, never from
				// the query string.
				hfKey.Value = memberInfo.MemberID.ToString();
				
			}//end if
				
		}//end Page_Load
			
		
		//更新会员重设密码
		private bool ResetPassword(out int logID, out string errorInfo)
		{
			// logID is only zeroed here, and no later step in this method assigns it.
			logID = 0;
			errorInfo = string.Empty;
			
			string of_MemberID = Request.Form["hfKey"];
			string of_NewPassword = "";
			string of_NewPasswordConfirm = "";
			
			//原始数据
			MemberBasicInfo of_Info = null;
			try
			{
				of_Info = Member.GetEntity(of_MemberID);
			}
			catch(Exception ex)
			{
				errorInfo = "获取源数据失败：" + ex.Message;
				return false;
			}
			// A missing member can come back either as null or as an entity with an empty
			// MemberID, and both cases are rejected.
			if(of_Info == null || string.IsNullOrEmpty(of_Info.MemberID))
			{
				errorInfo = "该会员不存在或已经删除！";
				return false;
			}
			
			
			try
			{
				
				of_NewPassword = Request.Form["txtNewPassword"];
				of_NewPasswordConfirm = Request.Form["txtNewPasswordConfirm"];
				
				

				//验证
				if(string.IsNullOrEmpty(of_NewPassword))
				{
					errorInfo = "01|新密码不能为空!";
					return false;
				}
				// The checks run in order and stop at the first failure, so a five-character
				// password fails here even if the confirmation also differs. Validation messages
				// carry the 01| prefix, which the other errors in this method do not.
				if(of_NewPassword.Length<6)
				{
					errorInfo = "01|新密码长度不能少于6位！";
					return false;
				}
				if(of_NewPassword!=of_NewPasswordConfirm)
				{
					errorInfo = "01|两次输入的密码不一致！";
					return false;
				}
				
				
				
			}
			catch(Exception ex)
			{
                errorInfo = "数据赋值及校验失败：" + ex.Message;
				return false;
			}
			
			
			//如果一切成功则更新
			try
			{
				string uResult = null;
				// The new password is only stored once all checks pass. On failure the uResult
				// text from the update becomes the error message.
				bool ifSucceed = Member.UpdatePasswordByOperator(of_MemberID, of_NewPassword, 
					EmployeeID, EmployeeName, DateTime.Now, ShopCode, ShopName, out uResult);
				
				if(ifSucceed)
				{
					return true;
				}
				else
				{
					errorInfo = uResult;
					return false;
				}
			}
			catch(Exception ex)
			{
				errorInfo = "执行更新时发生异常：" + ex.Message;
				return false;
			}
		}

	}
}
