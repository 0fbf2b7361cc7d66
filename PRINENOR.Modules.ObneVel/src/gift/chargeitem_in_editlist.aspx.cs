/*
 * Lists the current shop's gift stock-in item rows with paging, search filters, totals and Excel
 * export. On first load, Page_Load builds a SQL WHERE fragment in SqlCondition from query string
 * values, or defaults to items checked in since today. It then stores the row count in RdCnt and
 * the amount and quantity totals in ViewState. Searching works by redirect: btnSearch_Click, which
 * also fires when the class list changes, puts the filter controls into the query string with
 * issearch=1, and the next load rebuilds the condition from it. Act's PageTo fetches pages
 * asynchronously, and the export reuses the same condition to fetch every row.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using System.Collections.Generic;

namespace PRINENOR.Modules.ObneVel.gift
{
	public partial class chargeitem_in_editlist : BasePage_EditList_Pager_NoFresh
	{
		/// <summary>
		/// One instance serves the count, totals, page and export queries.
		/// </summary>
		private InBill inBill = new InBill();//入库单资料数据处理类

		#region 公共字段/属性

		/// <summary>
		/// 总入库金额
		/// </summary>
		protected decimal TotalAmount
		{
			// The totals survive postbacks in ViewState; Convert.ToDecimal turns a missing entry
			// (null) into 0.
			get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
			set { ViewState["TotalAmount"] = value; }
		}

		/// <summary>
		/// 总入库数量
		/// </summary>
		protected decimal TotalQuantity
		{
			get { return Convert.ToDecimal(ViewState["TotalQuantity"]); }
			set { ViewState["TotalQuantity"] = value; }
		}

		#endregion

		#region 页面加载

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The filter is built only on the first request; postbacks and asynchronous page
			// requests reuse the SqlCondition already stored.
			if (!Page.IsPostBack)
			{
				LoadChargeInClass();

				//装载当前页索引
				SaveCurrentPageIndex(hfCurrPage);
				IfSearch = false;

				// Every condition starts with the shop filter, and each later piece is appended
				// with AND.
				SqlCondition = "Shop_Code='" + ShopCode + "'";
				// Without issearch the list defaults to today's items: the begin-date box shows
				// today as yyyy-MM-dd and a Check_Date>= filter on that day is added.
				if (Request.QueryString["issearch"] == null)
				{
					this.txtBeginDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
					SqlCondition += " AND Check_Date>='" + this.txtBeginDate.Text + "'";
					IfSearch = true;
				}
				else
				{
					//取得关键词
					string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
					//取得查询字段
					string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
					// The keyword filter is added only when both keywords and a search field are
					// given; otherwise only the class and date filters apply.
					if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
					{
						SqlCondition += " AND";
						this.txtKeyWords.Text = keywords;

						string searchFields = "";
						if (!string.IsNullOrEmpty(searchField))
						{
							// Field numbers 1 to 5 map to fixed column names, and any other value
							// throws, so only these names enter the SQL text.
							if (searchField == "1")//Item Code
							{
								searchFields = "Item_Code";
							}
							else if (searchField == "2")//Item Name
							{
								searchFields = "Item_Name";
							}
							else if (searchField == "3")//单号
							{
								searchFields = "Bill_No";
							}
							else if (searchField == "4")//操作员
							{
								searchFields = "Checker_Name";
							}
							else if (searchField == "5")//Supplier
							{
								searchFields = "Supplier_Name";
							}
							else
							{
								throw new Exception("未知的searchField:" + searchFields);
							}
						}
						SqlCondition += " " + searchFields;

						// condition is fixed to "1", so the LIKE branch is taken. For example,
						// keyword a'b with field 2 becomes Item_Name LIKE '%a''b%'.
						string condition = "1";
						string keywordsLiteral = EscapeSqlLiteral(keywords);
						if (!string.IsNullOrEmpty(condition))
						{
							if (condition == "1")
							{
								SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
							}
							else if (condition == "2")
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
							this.ddlSearchField.ClearSelection();
							// FindByValue returns null for an unknown value; the resulting
							// exception is swallowed, which leaves the list with nothing selected.
							this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
						}
						catch
						{ }
						IfSearch = true;
					}


					string classCode = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("classcode"));
					if (!string.IsNullOrEmpty(classCode))
					{
						// An empty class code, which is the value of the blank list item, adds no
						// class filter.
						SqlCondition += " AND IN_Class_Code='" + EscapeSqlLiteral(classCode) + "'";

						IfSearch = true;

						try
						{
							this.ddlInClass.ClearSelection();
							this.ddlInClass.Items.FindByValue(classCode).Selected = true;
						}
						catch
						{ }
					}


					//开始时间
					string beginDate = Request.QueryString["begindate"];
					// A date is appended only after DataValidator.IsDateTime accepts it.
					if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
					{
						SqlCondition += " AND Check_Date>='" + beginDate + "'";

						this.txtBeginDate.Text = beginDate;
						IfSearch = true;
					}
					//结束时间
					string endDate = Request.QueryString["enddate"];
					if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
					{
						DateTime dt = DateTime.Parse(endDate);
						// The end date is moved one day ahead and compared with <. Rows from any
						// time on the chosen end day are therefore included, and the following
						// midnight is excluded.
						string strEndDate = dt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
						SqlCondition += " AND Check_Date<'" + strEndDate + "'";

						this.txtEndDate.Text = endDate;
						IfSearch = true;
					}
					// The date rule only restores the dropdown selection; it adds nothing to
					// SqlCondition.
					string dateRule = context.GetStringFromQueryString("daterule");
					if (!string.IsNullOrEmpty(dateRule))
					{
						try
						{
							this.ddlDateRule.ClearSelection();
							this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
						}
						catch
						{ }
					}
				}


				// The count and totals use the full condition rather than one page, so they cover
				// every matching row across pages; the returned count is stored in TotalQuantity.
				RdCnt = inBill.GetBillItemDataListCnt(SqlCondition);
				decimal totalAmount = 0;
				int totalCount = 0;
				inBill.GetBillItemTotalAmount(SqlCondition, out totalAmount, out totalCount);
				this.TotalAmount = totalAmount;
				this.TotalQuantity = totalCount;
			}
		}

		#endregion

		#region 数据绑定方法

		/// <summary>
		/// 为主数据源的Repeater绑定数据
		/// </summary>
		private bool LoadMainData(int currPage)
		{
			// On SQL Server 2000, RID is cast to int so the sort is numeric; other versions sort
			// on RID directly. Any failure is stored in result, and the method returns false.
			try
			{
				//判断数据库姓则排序语句
				string sortString = DBConfig.DBVersion == DBVersion.SQL2000
					? "cast(RID as int) ASC"
					: "RID ASC";

				// Only the rows of currPage, PageSize long, are fetched and then bound together
				// with the pager.
				DataTable dt = inBill.GetBillItemDataList(currPage, PageSize, SqlCondition, sortString);
				BindDataAndPager(currPage, dt);

				return true;
			}
			catch (Exception ex)
			{
				result = "绑定数据时发生异常：" + ex.Message;
				return false;
			}
		}

		#endregion

		#region 重写Act方法

		/// <summary>
		/// PageTo reloads one page and returns the repeater's rendered HTML in result; if loading
		/// fails, result already holds the error message.
		/// </summary>
		protected override void Act(string actName, string customArg, string pageIndex)
		{
			//异步装载网格Table
			if (actName == "PageTo")
			{
				if (!LoadMainData(int.Parse(pageIndex)))
					return;

				//reRender-呈现控件
				result = new PRINENOR.Utils.Control().RenderControl(myRepeater);

				return;
			}

			// Other actions pass ids and search fields separated by '$', with the ids themselves
			// separated by commas; an empty id list writes an ERROR reply and ends the request.
			string[] args = customArg.Split('$');
			//args[0]=ids
			//args[1]=searchfields

			string searchFields = args[1];
			string ids = args[0];

			if (ids.Length == 0)
			{
				Response.Write("ERROR|参数[ids]的长度为0!");
				Response.End();
			}

			string[] arrIds = ids.Split(',');

		}
		#endregion

		#region 标准Repeater控件事件代码

		/// <summary>
		/// Gives the base pager myRepeater as the repeater it binds.
		/// </summary>
		protected override Repeater RpMainData
		{
			get { return myRepeater; }
		}

		#endregion

		protected void lbnExportToExcel_Click(object sender, EventArgs e)
		{
			//判断数据库姓则排序语句
			string sortString = DBConfig.DBVersion == DBVersion.SQL2000
				? "cast(RID as int) ASC"
				: "RID ASC";

			// Page 1 with int.MaxValue as the page size fetches every row that matches the current
			// condition.
			DataTable dt = inBill.GetBillItemDataList(1, int.MaxValue, SqlCondition, sortString);

			System.Data.DataTable dtNew = new DataTable();
			dtNew.TableName = "礼品入库记录";
	        List<DataTable> tableList = new List<DataTable>() { dtNew };

	        // These templates choose and order the exported columns and carry their captions; each
	        // name must exist in the query result, or the row copy below throws.
	        var Columns = new List<DataColumn> { 
	            new DataColumn { ColumnName = "Bill_No", Caption = "入库单号" }, 
	            new DataColumn { ColumnName = "In_Class_Name", Caption = "入库类型" },
	            new DataColumn { ColumnName = "Item_Code", Caption = "礼品代码" }, 
	            new DataColumn { ColumnName = "Item_Name", Caption = "礼品名称" }, 
	            new DataColumn { ColumnName = "Unit", Caption = "单位" },
	            new DataColumn { ColumnName = "Price", Caption = "入库单价" }, 
	            new DataColumn { ColumnName = "Quantity", Caption = "入库数量" }, 
	            new DataColumn { ColumnName = "Amount", Caption = "入库金额" },
	            new DataColumn { ColumnName = "Check_Date", Caption = "入库日期" }, 
	            new DataColumn { ColumnName = "Remark", Caption = "备注" }, 
	            new DataColumn { ColumnName = "Checker_Name", Caption = "操作员" },
	            new DataColumn { ColumnName = "Shop_Name", Caption = "门店" } 
	        };
	        foreach (DataColumn dc in Columns)
	        {
	            DataColumn dcNew = new DataColumn();
	            dcNew.ColumnName = dc.ColumnName;
	            dcNew.DataType = dc.DataType;
	            dcNew.Caption = dc.Caption;
	            dtNew.Columns.Add(dcNew);
	        }

	        // Values are copied column by column by name, so any other columns of the query result
	        // are dropped.
	        foreach(DataRow dr in dt.Rows)
	        {
	            DataRow drNew = dtNew.NewRow();
	            foreach(DataColumn dc in dtNew.Columns)
	            {
	                drNew[dc.ColumnName] = dr[dc.ColumnName];
	            }
	            dtNew.Rows.Add(drNew);
	        }
			string sheetTableName = dtNew.TableName;

			// The table name also serves as the sheet name.
			ExcelHelper.ExportToExcel_AspNet(sheetTableName, tableList, "");
		}
	  
		#region 事件

		public void btnSearch_Click(object sender, EventArgs e)
		{
			// Text equal to the keyword box's tooltip counts as no keyword.
			string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();

			string searchField = this.ddlSearchField.SelectedValue;
			string dateRule = this.ddlDateRule.SelectedValue;
			string classCode = this.ddlInClass.SelectedValue;
			string beginDate = this.txtBeginDate.Text.Trim();
			string endDate = this.txtEndDate.Text.Trim();

			// Only the keywords are URL-encoded; the other values come from lists and date boxes
			// as entered.
			string query = "keywords=" + Server.UrlEncode(keywords)
						+ "&searchfield=" + searchField
						+ "&classcode=" + classCode
						+ "&begindate=" + beginDate
						+ "&enddate=" + endDate
						+ "&daterule=" + dateRule
						+ "&issearch=1";

			//加上每页记录数
			if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
			{
				query += "&pagesize=" + Request.QueryString["pagesize"];
			}

			// Redirecting with endResponse true stops this request, and the filter takes effect
			// when Page_Load reads the new query string.
			Response.Redirect(Request.CurrentExecutionFilePath + "?" + query, true);
		}



		#endregion

		/// <summary>
		/// 装载入库分类
		/// </summary>
		public void LoadChargeInClass()
		{
			InClass inClass = new InClass();

			DataTable dt = inClass.GetDataList("", "Class_Code ASC");
			this.ddlInClass.DataSource = dt;
			this.ddlInClass.DataTextField = "Class_Name";
			this.ddlInClass.DataValueField = "Class_Code";
			this.ddlInClass.DataBind();
			// The blank first item has an empty value, which Page_Load treats as no class filter.
			this.ddlInClass.Items.Insert(0, new ListItem("入库分类", ""));
		}

		protected void ddlInClass_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Changing the class runs the same redirect search as the button.
			btnSearch_Click(sender, e);
		}

		/// <summary>
		/// 转义SQL字符串常量中的单引号
		/// </summary>
		private static string EscapeSqlLiteral(string value)
		{
			// Doubling single quotes keeps a value inside a SQL string literal; null is returned
			// unchanged.
			return value == null ? value : value.Replace("'", "''");
		}
	}
}
