/*
 * Serves both the duty add/edit form and the requests that save it. When the query string carries
 * act, Page_Load hands the posted form to Add or Update, answers through ResponseOk or
 * ResponseError, and stops. Otherwise it renders the form; a dutycode value switches to edit mode
 * and fills the fields from the stored record. Text is HTML-encoded when saved and decoded when
 * shown. The hidden field hfKey carries the record's code from the form back to Update.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.WebBase;
using StringHelper = PRINENOR.Utils.StringHelper;
namespace PRINENOR.Modules.Membershop.basic
{
	/// <summary>
	/// 职务管理：添加与编辑界面
	/// </summary>
	public partial class duty_edit : WebBase.BasePage_Edit
	{
		/// <summary>
		/// Shared by Page_Load, Add and Update, and each of them replaces it with a new or freshly
		/// loaded instance before using it.
		/// </summary>
		public DutyInfo dutyInfo = new DutyInfo();

		private Core.Business.Basic.Duty duty = new Core.Business.Basic.Duty();

		/// <summary>
		/// 1:编辑操作
		/// </summary>
		public int editMode = 0;
		private string dutyCode;


		protected void Page_Load(object sender, System.EventArgs e)
		{
			string act = Request.QueryString["act"];
			if (!String.IsNullOrEmpty(act))
			{
				// Lowercased so that, for example, act=Update still reaches the update branch.
				act = act.ToLower();
				bool isOk = false;
				string errorInfo = null;
				switch (act) { 
					case "add":
						isOk = this.Add(out errorInfo);

						break;
					case "update":

						isOk = this.Update(out errorInfo);

						break;
					
				}

				if (isOk) { this.ResponseOk(); }
				else
				{
					// Also covers an act value with no branch, such as act=delete, which leaves
					// isOk false and errorInfo null.
					if (string.IsNullOrEmpty(errorInfo)) { errorInfo = "未知的参数值：act=" + act; }
                    this.ResponseError(errorInfo);
				}
				// Returning here keeps save requests from running the form-loading code below.
				return;
			}

			//是编辑操作
			dutyCode = context.GetStringFromQueryString("dutycode");
			if (!String.IsNullOrEmpty(dutyCode))
			{
				editMode = 1;
			}

			//如果是第一次加载数据
			if (!Page.IsPostBack)
			{
				if (editMode == 1)
				{
					dutyInfo = duty.GetEntity(dutyCode);
					// A record counts as missing when its Duty_Code is empty, and Response.End
					// then stops the page.
					if (string.IsNullOrEmpty(dutyInfo.Duty_Code))
					{
						this.Response.Write("该记录不存在或已经删除!"); Response.End();
					}

					txtDutyName.Text = StringHelper.HtmlDecode(dutyInfo.Duty_Name);
					txtInputCode.Text = StringHelper.HtmlDecode(dutyInfo.Input_Code);
					hfKey.Value = dutyInfo.Duty_Code.ToString();
				}
			}
		}

        #region 函数



		private bool Add(out string errorInfo)
		{
			errorInfo = string.Empty;
			dutyInfo = new DutyInfo();

			try
			{
				// ShopCode from the base page ties the new duty to the current shop.
				dutyInfo.Shop_Code = this.ShopCode;
				dutyInfo.Duty_Name = StringHelper.HtmlEncode(Request.Form["txtDutyName"]);
				dutyInfo.Input_Code = StringHelper.HtmlEncode(Request.Form["txtInputCode"]);
				// Uppercased after encoding, so an input code of zw is stored as ZW.
				dutyInfo.Input_Code = dutyInfo.Input_Code.ToUpper();

				dutyInfo.Status = ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Normal).ToString("d");

				if (string.IsNullOrEmpty(dutyInfo.Duty_Name)) { errorInfo = "01|职务名不能为空!"; return false; }
			}
			catch (Exception e)
			{
				errorInfo = "数据赋值及校验失败：" + e.Message;
				return false;
			}

			//执行【添加职务】
			try
			{
				string error=null;
				string IDError = null;
				bool succeeded = duty.Add(dutyInfo, out IDError, out error);
				if (succeeded == false)
				{
					errorInfo = error; return false;
				}
				else
				{
                    return true;
				}
			}
			catch (Exception e)
			{
				errorInfo = "执行添加时发生异常：" + e.Message;
				return false;
			}
		}


		private bool Update(out string errorInfo)
		{
			errorInfo = string.Empty;

			string id = Request.Form["hfKey"];


			//获取【职务】源数据
			try
			{
				// Loading the stored entity first keeps fields that are not on the form, such as
				// Shop_Code and Status, at their saved values.
				dutyInfo = duty.GetEntity(id);
			}
			catch (Exception e)
			{
				errorInfo = "获取源数据失败：" + e.Message;
				return false;
			}

			// The name before the edit is kept and passed to duty.Update together with the changed
			// entity.
			string oldValue = dutyInfo.Duty_Name;
			try
			{
				dutyInfo.Duty_Name = StringHelper.HtmlEncode(Request.Form["txtDutyName"]);
				dutyInfo.Input_Code = StringHelper.HtmlEncode(Request.Form["txtInputCode"]);
				dutyInfo.Input_Code = dutyInfo.Input_Code.ToUpper();
				if (string.IsNullOrEmpty(dutyInfo.Duty_Name)) { errorInfo = "01|职务名不能为空!"; return false; }
			}
			catch (Exception e)
			{
				errorInfo = "数据赋值及校验失败：" + e.Message;
				return false;
			}

			//执行【修改职务】
			try
			{
				string error = null;
				bool succeeded = duty.Update(dutyInfo, oldValue, out error);
				if (succeeded == false)
				{
					errorInfo = error; return false;
				}
				else
				{
					return true;
				}
			}
			catch (Exception e)
			{
				errorInfo = "执行更新时发生异常：" + e.Message;
				return false;
			}
		}

        #endregion
	}
}
