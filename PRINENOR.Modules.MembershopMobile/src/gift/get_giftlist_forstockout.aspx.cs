/*
 * Lists the current shop's gift stock with a positive count for a mobile page, filtered by keyword
 * and category from the query string. On first load, Page_Load builds a SQL WHERE string in
 * SqlCondition and counts matching rows through the shared Stock object. It then stores the
 * condition, row count, page count and page size in hidden fields. AJAX calls carrying act=PageTo
 * return the output of PageTo. LoadMainData, the base class's paging hook, queries one page sorted
 * by Input_Code and returns the rendered repeater HTML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Reflection.Emit;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.gift
{
  public class get_giftlist_forstockout : BasePage_EditList_Pager_NoFresh_Model1
  {
    #region 控件

    protected System.Web.UI.HtmlControls.HtmlForm Form1;
    protected System.Web.UI.WebControls.Repeater rpMain;
    protected System.Web.UI.WebControls.HiddenField hfRdCnt;
    protected System.Web.UI.WebControls.HiddenField hfPageSize;
    protected System.Web.UI.WebControls.HiddenField hfPageCnt;
    protected System.Web.UI.WebControls.HiddenField hfCurrPage;
    protected System.Web.UI.WebControls.HiddenField hfSQLCondition;
    protected System.Web.UI.WebControls.HiddenField hfCustomArgs;

    #endregion

    #region 变量

    /// <summary>
    /// Shared by the count query in Page_Load and the page query in LoadMainData.
    /// </summary>
    private Stock stock = new Stock();

    #endregion

    #region 页面事件

    private void Page_Load(object sender, EventArgs e)
    {
      //--------------------------------------------------------
      //****** 处理AJAX请求 ******
      string act = Request.QueryString["act"];
      // Any act value marks an AJAX call, so normal page rendering is skipped.
      if (!string.IsNullOrEmpty(act))
      {
				bool ifSuccess = false;
				string invokeErrorInfo = null;
				string acValue = string.Empty;

				// 处理AJAX请求
				switch (act)
				{
					#region PageTo
					// Response.End stops the request here, so the shared success or error response
					// below is never reached for PageTo.
					case "PageTo":
						acValue = PageTo();
						Response.Write(acValue);
						Response.End();
						return;
					#endregion

					// An unrecognised act goes on to ResponseError with this message.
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
        //1、保存当前页数
        SaveCurrentPageIndex(hfCurrPage);

        //2、设置查询条件
        IfSearch = false;
        // Base filter: only rows with stock above zero in the current shop; every later filter is
        // appended with AND.
        this.SqlCondition = "Stock_Count>0 AND Stock_Shop_Code='" + this.ShopCode + "'";

        //关键字
        string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);

        //检索字段
        string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
        // The keyword filter needs both keywords and searchfield; searchfield 1 selects Item_Name,
        // 2 selects Item_Code, and any other value throws.
        if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
        {
          this.SqlCondition += " AND";
          string colName = "";
          if (!string.IsNullOrEmpty(searchField))
          {
            if (searchField == "1") { colName = "Item_Name"; } else if (searchField == "2") { colName = "Item_Code"; } else { throw new Exception("未知的searchField:" + searchField); }
          }
          this.SqlCondition += " " + colName;

          //条件表达式
          string conditionExpr = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
          // searchtype 1 appends LIKE and 2 appends an exact match; when searchtype is absent,
          // LIKE is used, so keywords=tea with searchfield=2 appends "Item_Code LIKE '%tea%'".
          if (!string.IsNullOrEmpty(conditionExpr))
          {
            if (conditionExpr == "1") { this.SqlCondition += " LIKE '%" + keywords + "%'"; }
            else if (conditionExpr == "2") { this.SqlCondition += " ='" + keywords + "'"; }
          }
          else
          {
            this.SqlCondition += " LIKE '%" + keywords + "%'";
          }

          //搜索条件
          IfSearch = true;
        }

        //类别
        string categoryCode = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("category"));
        // A category code narrows the results either to that leaf category or to every category
        // under it.
        if (!string.IsNullOrEmpty(categoryCode))
        {
          ChargeItemCategoryInfo categoryEntity = ChargeItemCategory.GetEntity(categoryCode);

					//末级类别
					if (categoryEntity.IsLastNode == ((int)YesNo.Yes).ToString())
					{
						// A leaf category is matched by its own code.
						this.SqlCondition += " AND Category_Code='" + categoryCode + "'";
						IfSearch = true;
					}

					//非末级类别
					else
					{
						// For a non-leaf category, this gathers each category whose Category_Path
						// holds the code between bars, quoting each one; codes A01 and A0101 give
						// IN('A01','A0101').
						List<string> codeList = new List<string>();

						string categoryCondition = "Category_Path LIKE '%|" + categoryCode + "|%'";
						DataTable list = ChargeItemCategory.GetDataList(categoryCondition, "Order_Index ASC");
						foreach (DataRow row in list.Rows)
						{
							string theCode = row["Category_Code"].ToString();
							codeList.Add("'" + theCode + "'");
						}

						// If no category matched, no category filter is added.
						if (codeList.Count > 0)
						{
							this.SqlCondition += " AND Category_Code IN(" + string.Join(",", codeList.ToArray()) + ")";
							IfSearch = true;
						}
					}

        }

        //****** 4、加载分页数据 ******
        RdCnt = stock.GetDataListCnt(this.SqlCondition);
        // The page count comes from the record count and page size.
        PageCnt = GetPageCount(RdCnt, PageSize);

        //5、保存【分类】查询状态
        this.hfSQLCondition.Value = SqlCondition;
        // These hidden fields keep the query state so later paging requests can reuse it.
        this.hfRdCnt.Value = RdCnt.ToString();
        this.hfPageCnt.Value = PageCnt.ToString();
        this.hfPageSize.Value = PageSize.ToString();
      }
    }

    #endregion

    #region 数据处理

    /// <summary>
    /// Reads this.PageSize and this.SqlCondition instead of the pageSize and sqlCondition
    /// arguments; returns true with the repeater's HTML, or false with the exception message.
    /// </summary>
    protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
    {
			result = null;

			try
			{
				#region 执行查询

				// Sorting by Input_Code groups rows by the first letter that ShowLetterIndex
				// displays.
				string sortExpression = "Input_Code ASC";
				DataTable theDataList = stock.GetDataList(currPage, this.PageSize, this.SqlCondition, sortExpression);

				//2、绑定数据
				base.BindDataAndPager(currPage, theDataList);
				result = new PRINENOR.Utils.Control().RenderControl(rpMain);

				#endregion

				return true;
			}
			catch (Exception exc)
			{
				result = exc.Message;
				return false;
			}
		}

		/// <summary>
		/// Returns the first character in upper case, so "abc" gives "A"; null or empty gives "".
		/// </summary>
		protected string ShowLetterIndex(string inputCode)
		{
			if (!string.IsNullOrEmpty(inputCode))
			{
				return inputCode.Substring(0, 1).ToUpper();
			}
			else
			{
				return "";
			}
		}

    #endregion

    #region 页面属性

    /// <summary>
    /// Gives the base paging class the repeater to bind and render.
    /// </summary>
    protected override System.Web.UI.WebControls.Repeater RpMainData
    {
      get { return rpMain; }
    }

    #endregion
  }
}
