/*
 * Edits the member agreement text kept under the MEMBER_AGREEMENT key of BizConfig2. A request
 * without act loads the text into the protected content field on first load. act=save writes the
 * posted txtContent with one UpdateConfigItemToDB call, and Page_Load maps the outcome to
 * ResponseOk or ResponseError. Save checks nothing and does not call ReloadSystemConfig.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
//
using PRINENOR.Utils;
using PRINENOR.Modules.Payonline.Core.Enums.Payment;
using static PRINENOR.Modules.Shop.Core.Config.SystemConfig;
using PRINENOR.Modules.Shop.Core.Enums.GlobalShopsite;
using PRINENOR.Modules.Shop.WebBase;

namespace PRINENOR.Modules.Shop.Admin.basic
{
	public partial class member_agreement : BasePage_Edit
	{
		/// <summary>
		/// Set only on the first GET. On postbacks and action requests it stays null.
		/// </summary>
		protected string content;

		protected void Page_Load(object sender, EventArgs e)
		{
			string act = Request.QueryString["act"];
			if (!string.IsNullOrEmpty(act))
			{
				// 处理act指定的操作
				act = act.ToLower();
				bool actSuccess = false;
				string saveStatus = null;
				string errorInfo = null;
				switch (act)
				{
					case "save":
						{
							actSuccess = Save(out saveStatus, out errorInfo);
							break;
						}
				}
				// 处理操作执行结果
				if (actSuccess)
				{
					if (saveStatus == "0")
					{
						ResponseError("保存失败！");
					}
					else if (saveStatus == "1")
					{
						ResponseOk();
					}
					else if (saveStatus == "2")
					{
						ResponseError("部分设置项保存失败：<br/>" + errorInfo);
					}
				}
				else
				{
					if (string.IsNullOrEmpty(act))
					{
						errorInfo = "未知的参数值：act=" + act;
					}
					ResponseError(errorInfo);
				}
			}
			else
			{ // 基本页面处理逻辑
				if (!Page.IsPostBack)
				{
					content = string.Empty;
					DataTable dtbConfigData = BizConfig2.GetConfigItemDataList();
					content = GetConfigValue(dtbConfigData, "MEMBER_AGREEMENT");
				}
			}
		}


		private string GetConfigValue(DataTable dtbConfigData, string key)
		{
			return
				dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
		}

		private bool Save(out string saveStatus, out string errorInfo)
		{
			saveStatus = "0";
			errorInfo = string.Empty;
			// This local hides the page field of the same name, so Save never changes the field.
			string content = "";
			try
			{
				// A missing txtContent gives null and an empty text is accepted; either is passed
				// on to the write unchanged.
				content = Request.Form["txtContent"];
			}
			catch (Exception e)
			{
				errorInfo = "数据赋值及校验失败：" + e.Message;
				return false;
			}
			//
			try
			{
				List<string> lstErrors = new List<string>();
				//
				if (!BizConfig2.UpdateConfigItemToDB("MEMBER_AGREEMENT", content)) { lstErrors.Add("保存失败！"); }
				if (lstErrors.Count == 0)
				{
					saveStatus = "1";
				}
				else if (lstErrors.Count > 0)
				{
					saveStatus = "2";
					foreach (string item in lstErrors)
					{
						errorInfo += item + "<br/>";
					}
				}
				//
				return true;
			}
			catch (Exception e)
			{
				errorInfo = "执行保存时发生异常：" + e.Message;
				return false;
			}
		}
	}
}
