/*
 * Serves the shipping-way add/edit form and the requests that save it. With an act query value,
 * Page_Load runs Add or Update on the posted form and answers with ResponseOk or ResponseError.
 * Otherwise, on first load, it binds the express-company and fee-template drop-downs and, when a
 * wayID is given, fills the form from the stored record. The drop-downs are bound before the
 * record's values are selected. The hidden field hfKey carries the record id to Update.
 */
using System;
using System.Data;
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
	/// 配送方式管理：添加与编辑界面
	/// </summary>
	public partial class shippingway_edit : WebBase.BasePage_Edit
	{
		public ShippingWayInfo wayInfo = new ShippingWayInfo();
		public Core.Business.Basic.ShippingWay way = new Core.Business.Basic.ShippingWay();
		/// <summary>
		/// 1:编辑操作
		/// </summary>
		public int editMode = 0;
		private int wayID;

		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			string act = Request.QueryString["act"];
			if (!String.IsNullOrEmpty(act))
			{
				bool isOk = false;
				string errorInfo = null;
				// act is compared as given, so only the exact lowercase values add and update are
				// handled.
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
					if (string.IsNullOrEmpty(errorInfo)) { errorInfo = "未知的参数值：act=" + act; }
					this.ResponseError(errorInfo);
				}
				return;
			}

			//是编辑操作
			wayID = context.GetIntFromQueryString("wayID");
			// -1 means no id. Any other value, including 0, switches to edit mode and is then
			// looked up.
			if (wayID != -1)
			{
				editMode = 1;
			}


			//如果是第一次加载数据
			if (!Page.IsPostBack)
			{
				//【加载快递公司】
				this.LoadExpressCompanies();

				//【加载运费模板】
				this.LoadShippingFeeTemplates();

				if (editMode == 1)
				{
					wayInfo = way.GetEntity(wayID);
					// Both a null result and a Way_ID of 0 count as a missing record.
					if (wayInfo == null || wayInfo.Way_ID == 0)
					{
						this.Response.Write("该记录不存在或已经删除!"); Response.End();
					}

					txtWayName.Text = StringHelper.HtmlDecode(wayInfo.Way_Name);

					try
					{
						// SelectedValue throws when the value is not in the list, for example a
						// company whose status is no longer Normal and so was not loaded. The
						// empty catch leaves nothing selected, and the page still renders.
						this.ddlExpressCompanies.ClearSelection();
						this.ddlExpressCompanies.SelectedValue = wayInfo.ExpressCompany_Code;
					}
					catch { }


					try
					{
						this.ddlShippingFeeTemplates.ClearSelection();
						// Same guard for a template id that is not among the loaded templates.
						this.ddlShippingFeeTemplates.SelectedValue = wayInfo.Template_ID.ToString();
					}
					catch { }

					txtWayRemark.Text = StringHelper.HtmlDecode(wayInfo.Way_Remark);
					hfKey.Value = wayInfo.Way_ID.ToString();

					lblFormTitle.Text = "编辑配送方式";
				}
			}
		}

		#region 函数

		/// <summary>
		/// 【加载快递公司】
		/// </summary>
		public void LoadExpressCompanies()
		{
			Core.Business.Basic.ExpressCompanies expressCompanies = new Core.Business.Basic.ExpressCompanies();
			// Only companies whose Status equals the Normal enum's number are offered, ordered by
			// Company_Code.
			DataTable dtCompanies = expressCompanies.GetDataList("Status='" + ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Normal).ToString("d") + "'", "Company_Code ASC");

			this.ddlExpressCompanies.DataSource = dtCompanies;
			this.ddlExpressCompanies.DataTextField = "Company_Name";
			this.ddlExpressCompanies.DataValueField = "Company_Code";
			this.ddlExpressCompanies.DataBind();
		}

		/// <summary>
		/// 【加载运费模板】
		/// </summary>
		public void LoadShippingFeeTemplates()
		{
			Core.Business.Basic.ShippingFeeTemplate shippingFeeTemplate = new Core.Business.Basic.ShippingFeeTemplate();
			// An empty condition loads every template, ordered by Order_Index.
			DataTable dtTemplates = shippingFeeTemplate.GetDataList("", "Order_Index ASC");
			this.ddlShippingFeeTemplates.DataSource = dtTemplates;
			this.ddlShippingFeeTemplates.DataTextField = "Template_Name";
			this.ddlShippingFeeTemplates.DataValueField = "Template_ID";
			this.ddlShippingFeeTemplates.DataBind();
		}

		private bool Add(out string errorInfo)
		{
			errorInfo = string.Empty;
			wayInfo = new ShippingWayInfo();

			try
			{
				wayInfo.Way_Name = StringHelper.HtmlEncode(Request.Form["txtWayName"]);
				wayInfo.Way_Remark = StringHelper.HtmlEncode(Request.Form["txtWayRemark"]);
				wayInfo.ExpressCompany_Code = Request.Form["ddlExpressCompanies"];

				try
				{
					// int.Parse throws on a missing or non-numeric value, such as an empty
					// selection, and that case is reported as no template chosen. The template
					// check runs before the name check.
					wayInfo.Template_ID = int.Parse(Request.Form["ddlShippingFeeTemplates"]);
				}
				catch
				{
					errorInfo = "01|必须选择一个运费模板!"; return false;
				}

				if (string.IsNullOrEmpty(wayInfo.Way_Name)) { errorInfo = "01|配送方式名称不能为空!"; return false; }
			}
			catch (Exception e)
			{
				errorInfo = "数据赋值及校验失败：" + e.Message;
				return false;
			}

			//执行【添加配送方式】
			try
			{
				string error = null;
				bool succeeded = way.Add(wayInfo, out error);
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

			string oldWayName = "";
			//获取【配送方式】源数据
			try
			{
				// The key is parsed inside the try, so a missing or non-numeric hfKey is reported
				// as a failure to fetch the source data.
				wayInfo = way.GetEntity(int.Parse(id));
			}
			catch (Exception e)
			{
				errorInfo = "获取源数据失败：" + e.Message;
				return false;
			}
			// The stored name is kept before the form overwrites it and is passed to way.Update
			// with the changed entity.
			oldWayName = wayInfo.Way_Name;

			try
			{
				wayInfo.Way_Name = StringHelper.HtmlEncode(Request.Form["txtWayName"]);
				wayInfo.Way_Remark = StringHelper.HtmlEncode(Request.Form["txtWayRemark"]);
				wayInfo.ExpressCompany_Code = Request.Form["ddlExpressCompanies"];

				try
				{
					wayInfo.Template_ID = int.Parse(Request.Form["ddlShippingFeeTemplates"]);
				}
				catch
				{
					errorInfo = "01|必须选择一个运费模板!"; return false;
				}

				if (string.IsNullOrEmpty(wayInfo.Way_Name)) { errorInfo = "01|配送方式名称不能为空!"; return false; }
			}
			catch (Exception e)
			{
				errorInfo = "数据赋值及校验失败：" + e.Message;
				return false;
			}

			//执行【修改配送方式】
			try
			{
				string error = null;
				bool succeeded = way.Update(wayInfo, oldWayName, out error);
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
