/*
 * Serves a paged list of gifts for stock-in: only rows with normal status whose Shop_Code is the
 * current shop or '000', optionally narrowed by keywords and category taken from the query string.
 * On the first plain request, Page_Load builds SqlCondition, counts the matching rows, derives the
 * page count and writes the condition and counts into hidden fields. A request carrying act=PageTo
 * writes the string from PageTo and ends the response. LoadMainData is the override that fetches
 * one page ordered by input code, binds it through BindDataAndPager and renders rpMain to an HTML
 * string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Controls;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.BizComponents.SystemBasic.DataInterface;


namespace PRINENOR.Modules.MembershopMobile.gift
{
	public partial class get_giftlist_forstockin : BasePage_EditList_Pager_NoFresh_Model1
	{
		void Page_Load(object sender, EventArgs e)
		{
			// A non-empty act marks an AJAX call; without it the normal page is rendered.
			string act = Request.QueryString["act"];
			if (!string.IsNullOrEmpty(act))
			{
				bool ajaxIfOK = false;
				string ajaxErrPrefix = null;
				string ajaxData = string.Empty;
				switch (act)
				{
					// Response.End stops processing, so none of the page markup follows the
					// written data.
					case "PageTo":
						ajaxData = PageTo();
						Response.Write(ajaxData);
						Response.End();
						return;
				}

				// Any act other than PageTo ends here, and since ajaxIfOK is never set true the
				// error response is always sent.
				ajaxErrPrefix = "未知的参数值：act=" + act;
				if (ajaxIfOK) { ResponseOk(); return; }
				ResponseError(ajaxErrPrefix);
			}
			else
			{
				if (!Page.IsPostBack)
				{
                    SaveCurrentPageIndex(hfCurrPage);

					//默认初次加载带上查询参数
					IfSearch = false;
					// With ShopCode S01 and Normal cast to its int n this reads Status='n' AND
					// (Shop_Code='S01' OR Shop_Code='000').
					SqlCondition = "Status='" + (int)DictDataStatus.Normal + "' AND (Shop_Code='" + ShopCode + "' OR Shop_Code='000')";
					string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
					if (!string.IsNullOrEmpty(keywords))
					{
						// Each keyword is matched as a substring of any of the three columns, and
						// IfSearch flags the list as filtered.
						SqlCondition = SqlCondition + " AND (Item_Code LIKE '%" + keywords + "%' OR Item_Name LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%')";
                        IfSearch = true;
					}
					string categoryCode = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                    if (!string.IsNullOrEmpty(categoryCode))
					{
                        SqlCondition = SqlCondition + " AND Category_Code='" + categoryCode.Replace("'", "''") + "'";
                        IfSearch = true;
					}
					
					//数据加载
                    this.RdCnt = PRINENOR.BizComponents.SystemBasic.DataInterface.Gift.GetDataListCnt(SqlCondition);
					// The total from GetDataListCnt and PageSize give the page count stored in the
					// hidden fields below.
					this.PageCnt = GetPageCount(this.RdCnt, this.PageSize);

					hfSQLCondition.Value = this.SqlCondition;
					hfRdCnt.Value = this.RdCnt.ToString();
					hfPageCnt.Value = this.PageCnt.ToString();
					hfPageSize.Value = this.PageSize.ToString();
				}
			}
		}
        /// <summary>
        /// 加载主体数据（AJAX返回）
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlCondition">SQL条件</param>
        /// <returns></returns>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // Sorting by input code keeps rows that share a first letter next to each other
                // for the ShowLetterIndex headings.
                string order = "INPUT_CODE ASC";
                DataTable dt = PRINENOR.BizComponents.SystemBasic.DataInterface.Gift.GetDataList(currPage, PageSize, SqlCondition, order);

                base.BindDataAndPager(currPage, dt);					//绑定数据
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);

                return true;
            }
            catch (Exception ex)
            {
                // On failure the caller receives false and the exception message in place of the
                // HTML.
                result = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 子页面控件绑定方法：禁用、可用(本页面无此功能)
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }

        /// <summary>
        /// Takes the first character of the input code in upper case, for example "abc" gives "A";
        /// null or empty gives an empty string.
        /// </summary>
        protected string ShowLetterIndex(string inputCode)
        {
            if (!string.IsNullOrEmpty(inputCode))
            {
                return inputCode.Substring(0, 1).ToUpper();
            }

            return "";
        }
	}
}
