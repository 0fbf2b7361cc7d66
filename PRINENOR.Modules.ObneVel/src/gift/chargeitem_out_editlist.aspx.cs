/*
 * Lists the current shop's stock-out bill items with filters, paging, running totals and Excel
 * export. Search state lives in the query string: btnSearch_Click redirects with the filters, and
 * the first non-postback load rebuilds base.SqlCondition from them. That load also stores the row
 * count in RdCnt and the totals in ViewState. Pages are fetched later through Act("PageTo"), which
 * renders the repeater, and the export reuses the same SqlCondition to pull every matching row.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Utils;
using System.Data;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.ObneVel.gift {
	/// <summary>
	/// 创建时间：2009-05-19
	/// 文件名: chargeitem_out_editlist
	/// 功能描述:礼品出库记录
	/// </summary>
	public partial class chargeitem_out_editlist : BasePage_EditList_Pager_NoFresh {
		
		/// <summary>
		/// Shared by the first load, paging and export.
		/// </summary>
		OutBill outBill = new OutBill();
		
		private void Page_Load(object sender, System.EventArgs e) {

			if (!this.Page.IsPostBack) {
																
				// 选加载出库分类列表
				LoadChargeOutClass();

				SaveCurrentPageIndex(hfCurrPage);
				this.IfSearch = false;

				// The condition always starts with the shop filter, so every later clause is
				// appended with a leading AND.
				base.SqlCondition = "Shop_Code='" + base.ShopCode + "'";

				// Without issearch the list defaults to records checked from today's date
				// (yyyy-MM-dd) onward.
				if (Request.QueryString["issearch"] == null) {
					this.txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
					base.SqlCondition += " AND Check_Date>='" + this.txtBeginDate.Text + "'";
					this.IfSearch = true;
				}
				else {
					string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
					string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
					
					// A keyword clause is added only when both the keyword and the field code are
					// present.
					if(!String.IsNullOrEmpty(keywords) && !String.IsNullOrEmpty(searchField)) {
						base.SqlCondition += " AND";

						this.txtKeyWords.Text = keywords;
						
						string selectField = "";
						if (!String.IsNullOrEmpty(searchField)) {
							// Field codes 1 to 5 map to columns. Any other non-empty code throws.
							if (searchField == "1") {
								selectField = "Item_Code";
							}
							else if (searchField == "2") {
								selectField = "Item_Name";
							}
							else if (searchField == "3") {
								selectField = "Bill_No";
							}
							else if (searchField == "4") {
								selectField = "Checker_Name";
							}
							else if (searchField == "5") {
								selectField = "Receiver_Name";
							}
							else {
								throw new Exception("未知的searchField:" + searchField);
							}
						}
						
						base.SqlCondition += " " + selectField ;

						// selectRule is fixed to "1", so matching is always LIKE. For example,
						// keyword cup with field 2 appends " AND Item_Name LIKE '%cup%'".
						string selectRule = "1";
						if (!String.IsNullOrEmpty(selectRule)) {
							if (selectRule == "1") {
								base.SqlCondition += " LIKE '%" + keywords + "%'";
							}
							else if (selectRule == "2") {
								base.SqlCondition += " ='" + keywords + "'";
							}
						}
						else {
							// 默认为like
							base.SqlCondition += " LIKE '%" + keywords + "%'";
						}
											
						#region 恢复查询条件的保存状态
						try {
							this.ddlSearchField.ClearSelection();
							// FindByValue returns null for an unknown value. The resulting
							// exception is swallowed, leaving the list unselected.
							this.ddlSearchField.Items.FindByValue(searchField).Selected = true;

						}
						catch { }

						this.IfSearch = true;
						#endregion
					}

					string classCode = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("classcode"));
					if (!String.IsNullOrEmpty(classCode)) {
						// An empty class code, which is what the placeholder item posts, adds no
						// class filter.
						base.SqlCondition += " AND Out_Class_Code='" + classCode + "'";
						this.IfSearch = true;

						#region 恢复查询条件的保存状态
						try {
							this.ddlOutClass.ClearSelection();
							this.ddlOutClass.Items.FindByValue(classCode).Selected = true;
						}
						catch { }
						#endregion
					}

					// 出库时间
					string beginDate = Request.QueryString["begindate"];
					// Only values that DataValidator accepts as dates become a lower bound.
					if (!String.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate)) {

						base.SqlCondition += " AND Check_Date>='" + beginDate + "'";

						this.txtBeginDate.Text = beginDate;

						this.IfSearch = true;
					}

					string endDate = Request.QueryString["enddate"];
					if (!String.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate)) {

						DateTime edx = System.DateTime.Parse(endDate);
						// The end bound is exclusive at the next day, so an end date of the 10th
						// becomes Check_Date < the 11th, which covers the whole end day.
						string realEndDate = edx.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

						base.SqlCondition += " AND Check_Date<'" + realEndDate + "'";

						this.txtEndDate.Text = endDate;

						this.IfSearch = true;
					}

					#region 恢复查询条件的保存状态
					// The date rule only restores the drop-down selection; it never changes the
					// condition.
					string dateRule = context.GetStringFromQueryString("daterule");
					if (!String.IsNullOrEmpty(dateRule)) {
						try {
							this.ddlDateRule.ClearSelection();
							this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
						}
						catch {

						}
					}
					#endregion
				}

				// The count feeds the pager. The totals cover the whole filtered set, not just one
				// page.
				base.RdCnt = outBill.GetBillItemDataListCnt(base.SqlCondition);

				decimal totalAmount = 0;
				int totalQuantity = 0;
				outBill.GetBillItemTotalAmount(base.SqlCondition, out totalAmount, out totalQuantity);
				this.TotalAmount = totalAmount;
				this.TotalQuantity = totalQuantity;
			}
		}

		/// <summary>
		/// Fetches one page with the saved condition and binds it and the pager. On failure it
		/// stores the message in result and returns false. Under SQL2000, RID is cast to int so the
		/// order is numeric.
		/// </summary>
		bool LoadMainData(int currPage) {
			try{

				// 指定排序方式
				string sSort = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
				DataTable dtSource = outBill.GetBillItemDataList(currPage, PageSize, base.SqlCondition, sSort);

				BindDataAndPager(currPage, dtSource);

				return true;
			}
			catch (Exception ex) {
				result = "绑定数据时发生异常：" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Kept in ViewState so the value survives postbacks. It reads as 0 before being set,
		/// because Convert.ToDecimal(null) is 0.
		/// </summary>
		protected decimal TotalAmount
		{
			get
			{
				return Convert.ToDecimal(ViewState["TotalAmount"]);
			}
			set
			{
				ViewState["TotalAmount"] = value;
			}
		}

		/// <summary>
		/// Set from an int total but read back as decimal.
		/// </summary>
		protected decimal TotalQuantity
		{
			get
			{
				return Convert.ToDecimal(ViewState["TotalQuantity"]);
			}
			set
			{
				ViewState["TotalQuantity"] = value;
			}
		}

		
		/// <summary>
		/// "PageTo" parses pageIndex and returns the repeater's rendered HTML through result. Any
		/// other action expects customArg as names$ids; without a '$', indexing [1] throws. An
		/// empty names part writes an ERROR reply and ends the response.
		/// </summary>
		protected override void Act(string actName, string customArg, string pageIndex) {

			switch (actName) {

				case "PageTo":
					if (!LoadMainData(int.Parse(pageIndex))) {
						return;
					}
					result = new PRINENOR.Utils.Control().RenderControl(RpMainData);
					break;

				default:
					string ids = customArg.Split('$')[1];
					string names = customArg.Split('$')[0];

					if (names.Length == 0) {
						Response.Write("ERROR|参数[ids]的长度为0!");
						Response.End();
					}

					names.Split(',');
					break;
			}
		}


		protected override Repeater RpMainData {
			get {
				return myRepeater;
			}
		}

		protected void lbnExportToExcel_Click(object sender, EventArgs e) {

			// Uses the same condition and sort as paging, asking for page 1 with Int32.MaxValue as
			// the page size so every matching row comes back.
			string sSort = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
			DataTable table = this.outBill.GetBillItemDataList(1, Int32.MaxValue, this.SqlCondition, sSort);

			//创建Excel表
			DataTable xtable = new DataTable();
			xtable.TableName = "礼品出库记录";
			
			// These template columns set no DataType, so every export column is the default string
			// type, and the captions become the sheet headers.
			foreach (DataColumn tc in new DataColumn[] { 
				new DataColumn() { ColumnName = "Bill_No",Caption="出库单号" },
				new DataColumn() { ColumnName = "Out_Class_Name",Caption="出库类型" }, 
				new DataColumn() { ColumnName = "Item_Code",Caption="礼品代码" },
				new DataColumn() { ColumnName = "Item_Name",Caption="礼品名称" }, 
				new DataColumn() { ColumnName = "Unit",Caption="单位" }, 				
				new DataColumn() { ColumnName = "Price",Caption="出库单价" },
				new DataColumn() { ColumnName = "Quantity",Caption="出库数量" },
				new DataColumn() { ColumnName = "Amount",Caption="出库金额" }, 
				new DataColumn() { ColumnName = "Check_Date",Caption="出库日期" },
				new DataColumn() { ColumnName = "Remark",Caption="备注" },
                new DataColumn() { ColumnName = "Checker_Name",Caption="操作员" },
				new DataColumn() { ColumnName = "Shop_Name",Caption="门店" }
			}) {
				DataColumn dc = new DataColumn();
				dc.ColumnName = tc.ColumnName;
				dc.DataType = tc.DataType;
				dc.Caption = tc.Caption;

				xtable.Columns.Add(dc);
			}


			foreach (DataRow dr in table.Rows) {
				DataRow exportRow = xtable.NewRow();

				foreach (DataColumn column in xtable.Columns) {
					// Each export column name must exist in the source table, or the indexer
					// throws.
					exportRow[column.ColumnName] = dr[column.ColumnName];
				}

				xtable.Rows.Add(exportRow);
			}

			List<DataTable> list = new List<DataTable>();
			list.Add(xtable);

			ExcelHelper.ExportToExcel_AspNet(xtable.TableName, list, "");
		}

		public void btnSearch_Click(Object sender, EventArgs e) {
			// Text equal to the tooltip placeholder counts as no keyword.
			string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" :  this.txtKeyWords.Text.Trim();

			string selectField = this.ddlSearchField.SelectedValue;
			string selectRule = this.ddlDateRule.SelectedValue;


			string classCode = this.ddlOutClass.SelectedValue;

			string begindate = this.txtBeginDate.Text.Trim();
			string enddate = this.txtEndDate.Text.Trim();

			// The keyword is URL-encoded; the date rule travels as daterule only to restore its
			// drop-down. issearch=1 makes the next load build the condition from these values.
			string goURL = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + selectField + "&classcode=" + classCode +"&begindate=" +begindate + "&enddate=" + enddate + "&daterule=" + selectRule + "&issearch=1";

			// Carries the current page size across the redirect.
			if (!String.IsNullOrEmpty(Request.QueryString["pagesize"])) {
				goURL += "&pagesize=" + Request.QueryString["pagesize"];
			}

			// Redirecting ends this request; the new request rebuilds the list from the query
			// string.
			Response.Redirect(Request.CurrentExecutionFilePath + "?" + goURL, true);
		}

		protected void ddlOutClass_SelectedIndexChanged(object sender, EventArgs e) {
			// Changing the class immediately reruns the search with all current inputs.
			btnSearch_Click(sender, e);
		}

		#region 功能函数
		/// <summary>
		/// 加载出库分类列表
		/// </summary>
		public void LoadChargeOutClass() {
			
			// Loads every out class ordered by code, with a placeholder at index 0 whose empty
			// value adds no filter.
			DataTable dtSource = new PRINENOR.Modules.ObneVel.Core.Business.Gift.OutClass().GetDataList("", "Class_Code ASC");

			ddlOutClass.DataSource = dtSource;
			ddlOutClass.DataTextField = "Class_Name";
			ddlOutClass.DataValueField = "Class_Code";
			ddlOutClass.DataBind();

			ddlOutClass.Items.Insert(0, new ListItem("出库分类", ""));
		}
		#endregion
	}
}
