/*
 * Lists the operation log for one stock item's device IDs, page by page, filtered by keyword and
 * by operation date. On first load, Page_Load builds SqlCondition from the stockid plus either a
 * default date window or the search terms carried in the query string, and stores the matching row
 * count in RdCnt. Act serves page requests by rendering the repeater, and the Excel export reads
 * all rows under the same condition. Searching goes through btnSearch_Click, which redirects with
 * the terms and issearch=1 so that Page_Load rebuilds the filter. Rows are ordered by RID,
 * descending.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;

using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.WebBase;
using System.Data.SqlClient;

namespace PRINENOR.Modules.Membershop.goods
{
	public class chargeitem_stockdeviceID_oprlogs : BasePage_EditList_Pager_NoFresh
	{
		/// <summary>
		/// Business object behind every count, page read and export of the log.
		/// </summary>
		private StockDeviceIDOprLog oprLog = new StockDeviceIDOprLog();
		private int stockID;

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.ScriptManager ScriptManager1;
		protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
		protected System.Web.UI.UpdatePanel UpdatePanel1;
		protected System.Web.UI.WebControls.DropDownList ddlSearchField;
		protected System.Web.UI.WebControls.TextBox txtKeyWords;
		protected System.Web.UI.WebControls.DropDownList ddlDateRule;
		protected PRINENOR.Controls.TextBox txtBeginDate;
		protected PRINENOR.Controls.TextBox txtEndDate;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.Repeater rpMain;
		protected System.Web.UI.WebControls.HiddenField hfCurrPage;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// A value of -1 is treated as a missing or invalid stockid, and Response.End stops the
			// request before any query runs.
			stockID = context.GetIntFromQueryString("stockid");
			if (stockID == -1)
			{
				Response.Write("参数stockid的值无效！");
				Response.End();
			}

			if (!Page.IsPostBack)
			{
                // 记录页索引地址，以便从其他页面返回列表时定位到原分页位置
                SaveCurrentPageIndex(hfCurrPage);

				IfSearch = false;
				SqlCondition = "StockID=" + stockID.ToString();

				// A request without issearch, such as the first visit, filters from one month
				// before today. Any issearch value switches to the submitted terms instead, so no
				// default date applies even when both date boxes were left empty.
				if (Request.QueryString["issearch"] == null)//默认检索条件为上月至今
				{
					// The invariant yyyy-MM-dd format keeps the literal independent of the server
					// culture, and the text box shows the date actually applied.
					txtBeginDate.Text = DateTime.Today.AddMonths(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
					SqlCondition += " AND Opr_Date>='" + txtBeginDate.Text + "'";

					IfSearch = true;
				}
				else
				{
					string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
					string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
					if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
					{
						SqlCondition += " AND";
						txtKeyWords.Text = keywords;

						string subSql = "";
						if (!string.IsNullOrEmpty(searchField))
						{
							// Field values 1 to 4 map to DeviceID, Operator_Code, Operator_Name
							// and Opr_Desc; any other value throws.
							if (searchField == "1")
							{
								subSql = "DeviceID";
							}
							else if (searchField == "2")
							{
								subSql = "Operator_Code";
							}
							else if (searchField == "3")
							{
								subSql = "Operator_Name";
							}
							else if (searchField == "4")
							{
								subSql = "Opr_Desc";
							}
							else
							{
								throw new Exception("未知的searchField:" + subSql);
							}
						}

						SqlCondition += " " + subSql;

						// Quotes are doubled so O'Neil becomes O''Neil; type 1 or no type then
						// gives a substring LIKE, and type 2 an exact match.
						string keywordsLiteral = EscapeSqlLiteral(keywords);
						string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
						if (!string.IsNullOrEmpty(searchType))
						{
							if (searchType == "1")
							{
								SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
							}
							else if (searchType == "2")
							{
								SqlCondition += " ='" + keywordsLiteral + "'";
							}
						}
						else
						{
							SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
						}

						try
						{
							ddlSearchField.ClearSelection();
							// If the value is not listed, FindByValue returns null and the
							// exception is swallowed, leaving nothing selected.
							ddlSearchField.Items.FindByValue(searchField).Selected = true;
						}
						catch { }

						IfSearch = true;
					}

					string beginDate = Request.QueryString["begindate"];
					// The begin date is appended only after DataValidator.IsDateTime accepts it,
					// and the comparison includes that day.
					if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
					{
						SqlCondition += " AND Opr_Date>='" + beginDate + "'";
						txtBeginDate.Text = beginDate;

						IfSearch = true;
					}

					string endDate = Request.QueryString["enddate"];
					if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
					{
						DateTime dtEndDate = DateTime.Parse(endDate);
						// The bound is moved to the start of the following day and compared with
						// <, so the whole end day counts. An end date D yields Opr_Date < D+1,
						// which keeps rows timestamped late on D.
						string dtEndDate_FengTuan = dtEndDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
						SqlCondition += " AND Opr_Date<'" + dtEndDate_FengTuan + "'";
						txtEndDate.Text = endDate;

						IfSearch = true;
					}

					// The date rule only restores the dropdown selection and never changes the
					// condition.
					string dateRule = context.GetStringFromQueryString("daterule");
					if (!string.IsNullOrEmpty(dateRule))
					{
						try
						{
							ddlDateRule.ClearSelection();
							ddlDateRule.Items.FindByValue(dateRule).Selected = true;
						}
						catch { }
					}

				}

				// The count uses the finished condition, including any date bounds.
				RdCnt = this.oprLog.GetDataListCnt(SqlCondition);
			}
		}

		/// <summary>
		/// 数据绑定
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <returns></returns>
		private bool LoadMainData(int currPage)
		{
			try
			{
                // On SQL2000 the RID column is cast to int so the descending order is numeric;
                // other versions sort RID directly. The export makes the same choice.
                string sortExpression = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dt = this.oprLog.GetDataList(currPage, PageSize, SqlCondition, sortExpression);

				BindDataAndPager(currPage, dt);

				return true;
			}
			catch (Exception ex)
			{
				result = "绑定数据时发生异常：" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// 操作处理
		/// </summary>
		/// <param name="actName">操作名称</param>
		/// <param name="customArg">操作参数</param>
		/// <param name="pageIndex">当前页码(更新数据后需要重新绑定时使用)</param>
		protected override void Act(string actName, string customArg, string pageIndex)
		{
			#region //== 翻页处理 ==

			if (actName == "PageTo" || actName == "CompletePageTo")
			{
				// CompletePageTo recounts before reading the page, while PageTo trusts the stored
				// RdCnt.
				if (actName == "CompletePageTo")
				{
					//完整的分页操作需要先从库中读取记录数
					RdCnt = this.oprLog.GetDataListCnt(SqlCondition);
				}

				//读取主数据
				if (!LoadMainData(int.Parse(pageIndex))) { return; }


				//设置输出结果
				result = new PRINENOR.Utils.Control().RenderControl(rpMain);
				return;
			}

			#endregion

			// Non-paging actions must send customArg as ids$arg with comma-separated ids; without
			// a '$', index [1] throws, and an empty id list ends the response with an ERROR
			// message.
			string arg = customArg.Split('$')[1];
			string ids = customArg.Split('$')[0];
			if (ids.Length == 0)
			{
				Response.Write("ERROR|参数[ids]的长度为0!");
				Response.End();
			}
			string[] idArray = ids.Split(',');

		}

		/// <summary>
		/// 导出到excel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lbnExportToExcel_Click(object sender, EventArgs e)
		{
            string sortExpression = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
            // This overload takes no page arguments and returns every row that matches the
            // condition.
            DataTable exportDt = this.oprLog.GetDataList(SqlCondition, sortExpression);

			//构造excel数据源
			DataTable newDt = new DataTable();
			newDt.TableName = "库存设备ID操作日志";
			// Only names and captions are set, so the copied columns keep DataColumn's default
			// string type. Each name must exist in the log table, or the copy below throws.
			List<DataColumn> prototypeCols = new List<DataColumn>() { 
				new DataColumn(){ ColumnName = "Opr_Date", Caption = "操作时间" }
				,new DataColumn(){ ColumnName = "DeviceID", Caption = "设备ID" }
				,new DataColumn(){ ColumnName = "Operator_Code", Caption = "操作员编码" }
				,new DataColumn(){ ColumnName = "Operator_Name", Caption = "操作员姓名" }
				,new DataColumn(){ ColumnName = "Opr_Desc", Caption = "操作描述" }
			};
			foreach (DataColumn prototypeCol in prototypeCols)
			{
				DataColumn newAccountDtCol = new DataColumn();
				newAccountDtCol.ColumnName = prototypeCol.ColumnName;
				newAccountDtCol.DataType = prototypeCol.DataType;
				newAccountDtCol.Caption = prototypeCol.Caption;
				newDt.Columns.Add(newAccountDtCol);
			}
			foreach (DataRow exportRow in exportDt.Rows)
			{
				DataRow newAccountRow = newDt.NewRow();
				foreach (DataColumn newCol in newDt.Columns)
				{
					newAccountRow[newCol.ColumnName] = exportRow[newCol.ColumnName];
				}
				newDt.Rows.Add(newAccountRow);
			}

			////使用model方式导出
			List<DataTable> newDts = new List<DataTable>();
			newDts.Add(newDt);
			ExcelHelper.ExportToExcel_AspNet(newDt.TableName, newDts, "");
		}

		/// <summary>
		/// 查询
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void btnSearch_Click(object sender, EventArgs e)
		{
			// Text equal to the placeholder tooltip counts as no keyword.
			string keywords = txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
			string searchField = ddlSearchField.SelectedValue;
			string searchType = "1";

			string dateRule = ddlDateRule.SelectedValue;
			string beginDate = txtBeginDate.Text.Trim();
			string endDate = txtEndDate.Text.Trim();

			// issearch=1 makes the reload skip the default one-month window, and the date rule
			// travels along only to restore the dropdown.
			string queryString = "stockid=" + stockID + "&begindate=" + beginDate + "&enddate=" + endDate+"&daterule="+dateRule
				+ "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&issearch=1";
			if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
			{
				queryString += "&pagesize=" + Request.QueryString["pagesize"];
			}
			// Redirecting with endResponse true turns the search into a fresh GET, so the
			// non-postback branch of Page_Load builds the condition.
			Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
		}

		private static string EscapeSqlLiteral(string value)
		{
			return value == null ? value : value.Replace("'", "''");
		}

		protected override System.Web.UI.WebControls.Repeater RpMainData
		{
			// Gives the base page the repeater it binds and renders.
			get { return rpMain; }
		}

	}
}
