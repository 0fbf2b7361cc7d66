/*
 * Paged base class for mobile list pages that load data through Ajax-style requests. It keeps list
 * state in ViewState, takes the page size from the query string, and mirrors SqlCondition into
 * session under a key per page type, so a later request can recover the filter. PageTo reads
 * pageIndex, rdCnt and pageSize from the request, restores the condition from session, and then
 * calls the overridable LoadMainData. A derived page fetches one page and calls BindDataAndPager,
 * which binds the Repeater and, when rows exist, writes navigation HTML to pageInfo and the page
 * count to PageCnt. RdCnt holds the total record count for the pager, not the number of rows on
 * the current page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls ;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


using PRINENOR.FX.WebBase;
using static PRINENOR.FX.Core.SystemInfo ;

using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

using PRINENOR.Utils;
using PRINENOR.Controls.Pager;
using TransactionEnums = PRINENOR.Modules.Membershop.Core.Enums.Transaction;

namespace PRINENOR.Modules.MyCenter.WebBase
{
	/// <summary>
	/// 结合分页数据管理，以Ajax为基础的无刷新增删改的页面
	/// 版本：1.0
	/// 日期：2014-3-17
	/// </summary>
	public class BasePage_EditList_Pager_NoFresh_Model1_Mobile : BasePage_Mobile
	{
		/// <summary>
		/// 设置或获取数据每页数量
		/// </summary>
		protected virtual int PageSize
		{
			set
			{
				this._PageSize = value ;
			}
			get
			{
				return this._PageSize ;
			}
		}
		
		public int RdCnt
		{
			// No value is stored here initially, so RdCnt, SqlCondition, IfSearch and OrderBy must
			// be assigned before they are read, or the cast fails.
			get{ return (int)this.ViewState["RdCnt"]; }
			set{ this.ViewState["RdCnt"] = value ; }
		}

		public string SqlCondition
		{
			get{ return this.ViewState["SqlCondition"].ToString(); }
			set
			{
				this.ViewState["SqlCondition"] = value;
				// The session copy lets PageTo recover the filter on a later request whose
				// ViewState does not carry it.
				this.Session[this.SqlConditionSessionKey] = value;
			}
		}

		private string SqlConditionSessionKey
		{
			// Keyed by the runtime type's full name, so each derived page has its own entry,
			// shared by every open instance of that page in one session.
			get{ return "SqlCondition_" + this.GetType().FullName; }
		}

		public bool IfSearch
		{
			get{ return (bool)this.ViewState["IfSearch"]; }
			set{ this.ViewState["IfSearch"] = value ; }
		}



		public string OrderBy
		{
			get{ return this.ViewState["OrderBy"].ToString(); }
			set{ this.ViewState["OrderBy"] = value ; }
		}

		public int chkNum = 0 ;
		public int PageCnt ;
        public string keywords_ToolTip = "在此输入关键词";  
        public string dayAccountID_ToolTip = "结账ID"; 
		public string pageInfo ;
		public int currPage;

		public string act;
		public string result;

		private int _PageSize = 20 ;

		
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// -1 is treated as not given and keeps the default of 20; any other value replaces it.
			int pageSize = this.context.GetIntFromQueryString("pagesize") ;
			if(pageSize != -1)
				this._PageSize = pageSize ;
		}


        protected virtual void SaveCurrentPageIndex(HiddenField hfCurrPage)
        {
			// A missing page parameter (-1) means page 1, and the number is written to the hidden
			// field as text.
			int pageNum = this.context.GetIntFromQueryString("page");
			if(pageNum == -1)
				pageNum = 1 ;
			
            hfCurrPage.Value = pageNum.ToString();
        }


		#region 页面加载显示函数
		/// <summary>
		/// 页面加载返回数据
		/// </summary>
		/// <returns>返回数据结构</returns>
		public virtual string PageTo()
		{
			// int.Parse throws when pageIndex, rdCnt or pageSize is missing or not numeric.
			int pageNum = int.Parse(Request["pageIndex"]) ;
			this.currPage = pageNum ;

			this.RdCnt = int.Parse(Request["rdCnt"]) ;
            this.PageSize = int.Parse(Request["pageSize"]);
			string sqlCondition = this.Session[this.SqlConditionSessionKey] as string;
			// Loads nothing and returns null when the session has no stored condition for this
			// page type.
			if(sqlCondition == null)
				return null;
			this.SqlCondition = sqlCondition;

			string result = null;
			this.LoadMainData(pageNum,PageSize,this.SqlCondition,out result);
			return result;
		}
		
		protected virtual bool LoadMainData(int currPage,int pageSize,string sqlCondition,out string result)
		{
			result = null;
			try
			{
                return true;
			}
			catch(Exception ex)
			{
				result = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// The pager is built only when the current page has rows, so otherwise pageInfo and
		/// PageCnt keep their current values.
		/// </summary>
		protected virtual void BindDataAndPager(int currPage,System.Data.DataTable dtbMain)
		{
			this.currPage = currPage ;
			this.BindData(currPage,dtbMain);
			if(dtbMain != null && dtbMain.Rows.Count > 0) 
				this.BindPager(currPage);
		}

		protected virtual void BindDataAndPager(int currPage,System.Data.DataTable dtbMain,Stlye pagerStyle)
		{
			this.currPage = currPage ;
			this.BindData(currPage,dtbMain);
			if(dtbMain != null && dtbMain.Rows.Count > 0) 
				this.BindPager(currPage,pagerStyle);
		}

		protected virtual void BindData(int currPage,System.Data.DataTable dtbMain)
		{
			this.currPage = currPage ;
			// This local count covers only the rows on this page and does not overwrite
			// this.RdCnt, which keeps the total used by the pager.
			int RdCnt = dtbMain.Rows.Count;
			
			chkNum = RdCnt; 
			this.RpMainData.DataSource = dtbMain ;
			this.RpMainData.DataBind();
		}
		
		protected virtual void BindPager(int currPage)
		{
			int pageCount = 0;
			// Builds the navigation HTML from the current page, the total RdCnt and PageSize, and
			// receives the page count through the out parameter.
			this.pageInfo = (new AjaxCreator()).ShowPageNavigation(currPage,this.RdCnt,PageSize,5,string.Empty,out pageCount) ;
			this.PageCnt = pageCount;
		}

		protected virtual void BindPager(int currPage,Stlye pagerStyle)
		{
			int pageCount = 0;
			this.pageInfo = (new AjaxCreator(pagerStyle)).ShowPageNavigation(currPage,this.RdCnt,PageSize,5,string.Empty,out pageCount) ;
			this.PageCnt = pageCount;
		}

        /// <summary>
        /// Ceiling division: 45 records at 20 per page leave remainder 5, so 45/20+1 = 3 pages; 40
        /// records divide evenly into 2.
        /// </summary>
        protected virtual int GetPageCount(int rdCnt, int pageSize)
        {
            int rs = 0;

            if (rdCnt % pageSize != 0)
            {
                rs = rdCnt / pageSize + 1;
            }
            else
            {
                rs = rdCnt / pageSize;
            }

            return rs;
        }
		#endregion
		
		public virtual string ShowNoRecordInfo()
		{
			if (RdCnt == 0)
			{
				if(!IfSearch)
					return "<div class='noRecord'>暂无记录.</div>" ;
				else
					return "<div class='noRecord'>没有找到符合查询条件的记录.</div>" ;
			}
			else
			{
				return "" ;
			}
		}
		
		protected virtual string ShowBillStyle(string billStatus, string billType)
		{
			if (billType == TransactionEnums.BillType.CXBill.ToString("d"))
				return "class=\"cx_bill\"";
			if (billStatus == TransactionEnums.BillStatus.Canceled.ToString("d"))
				return "class=\"bcx_bill\"";
			return "";
		}
		
		protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
		{
			if (billType == TransactionEnums.BillType.CXBill.ToString("d") ||
			    billStatus == TransactionEnums.BillStatus.Canceled.ToString("d"))
				return "";
			return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/app_themes/icons/undo.png\" alt=\"撤单\"/></a>";
		}
		
		protected string FormatDate(DateTime date)
		{
		    DateTime today = DateTime.Today;
		    // Compares calendar days only, so the time of day does not affect which label is
		    // chosen.
		    TimeSpan ts = today - date.Date;
            if(ts.TotalDays == 0)
            {
                // A date from today gives "今天 HH:mm", one from yesterday gives "昨天HH:mm" without
                // the space, and any other date, including a future one whose day difference is
                // negative, gets the full date and time.
                return "今天 " + date.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (ts.TotalDays == 1)
            {
                return "昨天" + date.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            }
            return date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
		}
		
		protected string ShowPrintBillIcon(string billType, string bizNo)
		{
			return "<a href=\"#\" onclick=\"javascript:printBill('" + billType + "','" + bizNo + "');\"><img src=\"/app_themes/icons/print.png\" alt=\"打票\"/></a>";
		}

		protected virtual void ResponseOk()
		{
			  // Response.End stops further page processing once "ok" is written.
			  Response.Write("ok");
			  Response.End();
		}

		protected virtual void ResponseError(string errorInfo)
		{
			  Response.Write(errorInfo); 
			  Response.End();
		}
		
		protected virtual System.Web.UI.WebControls.Repeater RpMainData
		{
		    get
			{
				return null ;
			}
		}
		
	}
}
