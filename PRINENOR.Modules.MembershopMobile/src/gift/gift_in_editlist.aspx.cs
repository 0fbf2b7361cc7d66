/*
 * Lists the current shop's gift stock-in bills on a mobile page, each shown with its item lines,
 * filtered by date range, keyword and stock-in class taken from the query string. The first GET
 * builds SqlCondition, then loads the record count, page count and total amount, and writes the
 * query state into hidden fields. LoadMainData fetches one page of bills, then fetches all of
 * their items in a single query into BillItemsAll. Binding rpMain then lets rpMain_ItemDataBound
 * pick each bill's lines from that table. An act=PageTo request writes the inherited PageTo result
 * and ends the response.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.BizComponents.CommonEntities.Enums;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.Member.Entities;

namespace PRINENOR.Modules.MembershopMobile.gift
{
  public class gift_in_editlist : BasePage_EditList_Pager_NoFresh_Model1
  {
    #region 控件

    protected System.Web.UI.HtmlControls.HtmlForm Form1;
    protected PRINENOR.Controls.TextBox txtKeywords;
    protected System.Web.UI.WebControls.Repeater rpMain;
    protected System.Web.UI.WebControls.HiddenField hfRdCnt;
    protected System.Web.UI.WebControls.HiddenField hfPageSize;
    protected System.Web.UI.WebControls.HiddenField hfPageCnt;
    protected System.Web.UI.WebControls.HiddenField hfCurrPage;
    protected System.Web.UI.WebControls.HiddenField hfSQLCondition;
    protected System.Web.UI.WebControls.HiddenField hfCustomArgs;
    protected System.Web.UI.HtmlControls.HtmlGenericControl noteBar;
    protected System.Web.UI.WebControls.Literal ltStatDateRange;
    protected PRINENOR.Controls.TextBox txtBeginDate;
    protected PRINENOR.Controls.TextBox txtEndDate;
    protected System.Web.UI.WebControls.DropDownList ddlInClass;
    protected PRINENOR.Controls.TextBox txtKeywords2;

    #endregion

    #region 属性

    protected decimal TotalAmount
    {
      get
      {
        // Kept in ViewState so the value survives postbacks; before anything is set,
        // Convert.ToDecimal of null yields 0.
        return Convert.ToDecimal(this.ViewState["TotalAmount"]);
      }
      set
      {
        this.ViewState["TotalAmount"] = value;
      }
    }

    /// <summary>
    /// 全量入库单明细
    /// </summary>
    private DataTable BillItemsAll
    {
      // This property lives only for the current request: LoadMainData fills it before binding and
      // rpMain_ItemDataBound reads it, and it stays null when a page has no bills.
      get;
      set;
    }

    #endregion

    #region 业务对象

    /// <summary>
    /// One InBill instance serves counting, totals, paging and item queries for this request.
    /// </summary>
    private InBill inBill = new InBill();

    #endregion

    #region 页面事件

    private void Page_Load(object sender, EventArgs e)
    {
			//--------------------------------------------------------
			//****** 处理AJAX请求 ******
			string act = Request.QueryString["act"];
			if (!string.IsNullOrEmpty(act))
			{
				bool ifSuccess = false;
				string invokeErrorInfo = null;
				string acValue = string.Empty;

				// 处理AJAX请求
				switch (act)
				{
					#region PageTo
					case "PageTo":
						// PageTo is inherited; its string becomes the whole response, and
						// Response.End stops further processing.
						acValue = PageTo();
						Response.Write(acValue);
						Response.End();
						return;
					#endregion
					// Any other act falls through with ifSuccess still false, so the reply is
					// always an error that names the act.
					default:
						invokeErrorInfo = "未知的参数值：act=" + act;
						break;
				}

				//----------
				//响应请求
				if (ifSuccess)
				{
					//处理成功
					ResponseOk();
				}
				else
				{
					//处理失败
					ResponseError(invokeErrorInfo);
				}
				return;
			}

      //--------------------------------------------------------
      //****** 页面内容处理 ******
      if (!Page.IsPostBack)
      {
				//1、加载出入库类别
				LoadInClass();

        //2、保存当前页数
        SaveCurrentPageIndex(hfCurrPage);

				//3、设置查询条件
				IfSearch = false;

        // Every query is limited to the current shop, and each filter below is appended with AND.
        this.SqlCondition = "Shop_Code='" + this.ShopCode + "'";

        //日期
        if (Request.QueryString["issearch"] == null)
        {
          // Without issearch, the list defaults to bills checked from today onward, labelled 今天.
          txtBeginDate.Text = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
          this.SqlCondition += " AND Check_Date>='" + txtBeginDate.Text + "'";
          IfSearch = true;
          ltStatDateRange.Text = "今天";
        }
        else
        {
          //关键字
          string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);

          //检索字段
          string searchField = "1";
          // searchField is fixed to 1, so only a non-empty keyword adds the filter, which matches
          // either the supplier name or the bill number.
          if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
          {
            this.SqlCondition += " AND (Supplier_Name LIKE '%" + keywords + "%' OR Bill_No LIKE '%"
              + keywords + "%')";
            txtKeywords.Text = keywords;

            IfSearch = true;
            txtKeywords.Text = keywords;
            txtKeywords2.Text = keywords;
          }

          //入库类别
          string classcode = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("classcode"));
          if (!string.IsNullOrEmpty(classcode))
          {
            this.SqlCondition += " AND IN_Class_Code='" + classcode + "'";

            //搜索条件
            IfSearch = true;

            // FindByValue returns null for an unknown code, and the resulting exception is
            // swallowed: no class is selected, but the filter still applies. LoadInClass ran
            // first, so the list is already populated here.
            try
            {
              ddlInClass.ClearSelection();
              ddlInClass.Items.FindByValue(classcode).Selected = true;
            }
            catch { }
          }

          //出入库开始日期
          string beginDate = Request.QueryString["begindate"];
          // Only a value that DataValidator accepts as a date adds a bound; any other value is
          // ignored.
          if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
          {
            this.SqlCondition += " AND Check_Date>='" + beginDate + "'";

            //搜索条件
            IfSearch = true;

            ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);
            txtBeginDate.Text = beginDate;
          }

          //出入库结束日期
          string endDate = Request.QueryString["enddate"];
          if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
          {
            DateTime date = DateTime.Parse(endDate);
            // The end bound is exclusive at the following day so that the whole end day is
            // included: an end date D becomes Check_Date below D plus one day, written as
            // yyyy-MM-dd.
            DateTime nextDate = date.AddDays(1);
            string nextDateString = nextDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            this.SqlCondition += " AND Check_Date<'" + nextDateString + "'";

            //搜索条件
            IfSearch = true;

            // Appends the end to the range label, giving yyyy.MM.dd ~ MM.dd when both bounds are
            // given.
            ltStatDateRange.Text += " ~ " + DateTime.Parse(endDate).ToString("MM.dd", CultureInfo.InvariantCulture);
            txtEndDate.Text = endDate;
          }

          //如果时间区间一致
          if (!string.IsNullOrEmpty(beginDate) && beginDate.Equals(endDate) && DataValidator.IsDateTime(beginDate))
          {
            // When both bounds are the same valid date, the label collapses to 今天 for today, or to
            // a single MM.dd otherwise.
            if (beginDate.Equals(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
            {
              ltStatDateRange.Text = "今天";
            }
            else
            {
              ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("MM.dd", CultureInfo.InvariantCulture);
            }
          }
        }

        //4、加载分页数据
        RdCnt = inBill.GetDataListCnt(this.SqlCondition);
        // The counts use the final condition, so they reflect every filter added above.
        PageCnt = GetPageCount(RdCnt, PageSize);

        //5、保存【分类】查询状态
        this.hfSQLCondition.Value = SqlCondition;
        // The condition and counts are written into hidden fields, which carries the query state
        // on the rendered page.
        this.hfRdCnt.Value = RdCnt.ToString();
        this.hfPageCnt.Value = PageCnt.ToString();
        this.hfPageSize.Value = PageSize.ToString();

				//6、加载汇总数据
				decimal totalAmount = 0.0M;
				int totalBillCount = 0;
				// Only the total amount is kept, stored through the TotalAmount view-state
				// property.
				inBill.GetBillItemTotalAmount(this.SqlCondition, out totalAmount, out totalBillCount);

				this.TotalAmount = totalAmount;
			}
    }

		public void LoadInClass()
		{
			//1、加载类别
			DataTable list = new InClass().GetDataList("", "Class_Code ASC");

			// All classes are bound with no Owner filter, and a blank first option is added; its
			// empty value adds no class filter to the query.
			ddlInClass.DataSource = list;
			ddlInClass.DataTextField = "Class_Name";
			ddlInClass.DataValueField = "Class_Code";
			ddlInClass.DataBind();
			ddlInClass.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
		}

		#endregion

		#region 数据处理

		protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
		{
			result = null;

			try
			{
				#region 获取入库单列表

				string sortExpression = "Bill_NO DESC";
				// Bills come newest first by bill number.
				DataTable dataList = inBill.GetDataList(currPage, this.PageSize, this.SqlCondition, sortExpression);

				//获取入库单号集合
				List<string> billNoList = new List<string>();
				if(dataList != null && dataList.Rows.Count > 0)
				{
					foreach (DataRow row in dataList.Rows)
					{
						// Bill RIDs are collected rather than bill numbers, because item lines
						// link to their bill through MasterID.
						string theRID = row["RID"].ToString();
						billNoList.Add(theRID);
					}
				}

				//获取所有单据的入库单明细
				if (billNoList.Count > 0)
				{
					// A single query fetches the items for all of the page's bills, e.g. RIDs 7
					// and 9 give MasterID IN (7,9); page 1 with size int.MaxValue returns every
					// matching line.
					string billItemCondition = "MasterID IN (" + string.Join(",", billNoList.ToArray()) + ")";
					DataTable itemList = inBill.GetBillItemDataList(1, int.MaxValue, billItemCondition, "RID ASC");

					BillItemsAll = itemList;
				}

				//2、绑定数据
				base.BindDataAndPager(currPage, dataList);
				// The rendered repeater HTML becomes the result string; on any exception, the
				// message is returned instead, together with false.
				result = new PRINENOR.Utils.Control().RenderControl(rpMain);

				return true;

				#endregion

			}
			catch (Exception exc)
			{
				result = exc.Message;
				return false;
			}
		}

		#endregion

		#region 绑定数据

		protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			// Header, footer and separator items carry no data row, so only item rows get lines.
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				Repeater rpItems = (Repeater)e.Item.FindControl("rpItems");

				//获取对应的详情
				DataRowView row = (DataRowView)e.Item.DataItem;
				string rid = row["RID"].ToString();

				// Picks this bill's lines from the preloaded table. CopyToDataTable throws on an
				// empty sequence, so the length check leaves rpItems unbound for a bill with no
				// lines.
				DataRow[] items = this.BillItemsAll.Select("MasterID=" + rid, "RID ASC");
				if (items != null && items.Length > 0)
				{
					DataTable itemList = items.CopyToDataTable();
					rpItems.DataSource = itemList;
					rpItems.DataBind();
				}
			}
		}

    #endregion

    #region 页面属性

    protected override System.Web.UI.WebControls.Repeater RpMainData
    {
      // Gives the base pager the repeater it binds to.
      get { return this.rpMain; }
    }

    #endregion
  }
}
