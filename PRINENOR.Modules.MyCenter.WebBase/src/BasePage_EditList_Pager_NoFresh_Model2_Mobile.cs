/*
 * Binds a DataTable of list rows to a repeater that subclasses supply, builds a pager string, and
 * answers client callbacks on mobile list pages. OnInit registers a doCallBack script so the
 * browser can reach RaiseCallbackEvent. That method splits the argument into action, custom
 * argument and page index and hands them to Act, which subclasses override. GetCallbackResult then
 * returns whatever Act left in result. Row count, filter text, search flag and ordering live in
 * ViewState so they survive round trips, and each must be set before its getter is read.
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
	/// 会员中心列表页继承此类，主要是显示数据,多了个下一页，取消分页导航，用于手机端显示
	/// 版本：1.0
	/// 日期：2014-3-28
	/// </summary>
	public class BasePage_EditList_Pager_NoFresh_Model2_Mobile : BasePage_Mobile, ICallbackEventHandler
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
		
		/// <summary>
		/// The getter unboxes the ViewState entry directly, so reading it before any value was
		/// stored throws instead of returning 0.
		/// </summary>
		public int RdCnt
		{
			get{ return (int)this.ViewState["RdCnt"]; }
			set{ this.ViewState["RdCnt"] = value ; }
		}

		public string SqlCondition
		{
			// Calls ToString on the stored object, so reading it before it is set throws a
			// NullReferenceException.
			get{ return this.ViewState["SqlCondition"].ToString(); }
			set{ this.ViewState["SqlCondition"] = value; }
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

		/// <summary>
		/// Set by BindData to the number of rows bound on the current page, not the total record
		/// count.
		/// </summary>
		public int chkNum = 0 ;
		public int PageCnt ;
        public string keywords_ToolTip = "在此输入关键词";  
        public string dayAccountID_ToolTip = "结账ID"; 
        public string pageInfo ;
		public int currPage;

		public string act;
		public string result;

		/// <summary>
		/// Default rows per page, replaced in OnInit when the query string carries a pagesize
		/// value.
		/// </summary>
		private int _PageSize = 50 ;

		
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			
			// The generated reference sends arg_clientSendToServer to this page and passes the
			// reply to the client function receiveServerResult. Wrapping it in doCallBack gives
			// page scripts a single function to call.
			string cbReference = Page.ClientScript.GetCallbackEventReference(this, "arg_clientSendToServer", "receiveServerResult", null, false);
			string callbackScript = "function doCallBack(arg_clientSendToServer){" + cbReference + ";};";
			Page.ClientScript.RegisterStartupScript(this.GetType(), "", callbackScript, true);
			// A result of -1 is treated as "no pagesize given" and keeps the default of 50; any
			// other value, including 0, replaces it.
			int pageSize = this.context.GetIntFromQueryString("pagesize") ;
			if(pageSize != -1)
				this._PageSize = pageSize ;
		}


        protected virtual void SaveCurrentPageIndex(HiddenField hfCurrPage)
        {
			// A missing page parameter comes back as -1 and is turned into page 1, so the hidden
			// field always holds a page number.
			int pageNum = this.context.GetIntFromQueryString("page");
			if(pageNum == -1)
				pageNum = 1 ;
			
            hfCurrPage.Value = pageNum.ToString();
        }

		#region 页面加载显示函数
		/// <summary>
		/// The pager is built only when the table has rows, so an empty or null result leaves
		/// pageInfo and PageCnt as they were.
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

		/// <summary>
		/// Accesses dtbMain.Rows without a null check, so a null table throws here. RpMainData must
		/// be overridden because the base property returns null.
		/// </summary>
		protected virtual void BindData(int currPage,System.Data.DataTable dtbMain)
		{
			this.currPage = currPage ;
			// This local only counts the rows on the current page; it hides the RdCnt property, so
			// the ViewState total is left unchanged.
			int RdCnt = dtbMain.Rows.Count;
			
			chkNum = RdCnt; 
			this.RpMainData.DataSource = dtbMain ;
			this.RpMainData.DataBind();
		}
		
		protected virtual void BindPager(int currPage)
		{
			int pageCount = 0;
			// Uses the ViewState total RdCnt rather than the page's row count, so RdCnt must
			// already hold the full record count. The page count comes back through the out
			// parameter.
			this.pageInfo = (new AjaxCreator()).ShowPageNavigation(currPage,this.RdCnt,PageSize,5,string.Empty,out pageCount) ;
			this.PageCnt = pageCount;
		}

		protected virtual void BindPager(int currPage,Stlye pagerStyle)
		{
			int pageCount = 0;
			this.pageInfo = (new AjaxCreator(pagerStyle)).ShowPageNavigation(currPage,this.RdCnt,PageSize,5,string.Empty,out pageCount) ;
			this.PageCnt = pageCount;
		}
		#endregion
		#region ICallbackEventHandler Members
		
		public virtual string GetCallbackResult()
		{
			return result;
		}

		/// <summary>
		/// The argument must have the form "action|customArg|pageIndex", for example "PageTo||3",
		/// which gives action PageTo, an empty custom argument and page "3". With only one
		/// separator the check passes but reading part [2] throws.
		/// </summary>
		public virtual void RaiseCallbackEvent(string eventArgument)
		{
			//确定操作
			if(eventArgument.IndexOf("|")>0)
			{
				//1.核心参数内容
				string actName = eventArgument.Split(new char[]{'|'})[0];
				string customArg = eventArgument.Split(new char[]{'|'})[1];
				string pageIndex = eventArgument.Split(new char[]{'|'})[2];
				//执行提交方法
				this.Act(actName,customArg,pageIndex);
			}
			else
			{
				// A separator-less argument, or one that starts with "|", ends the callback with
				// this exception.
				throw(new Exception("参数错误！"));
			} 
		}

		/// <summary>
		/// 页面提交方法
		/// </summary>
		/// <param name="actName">要操作的类型，如果是PageTo则需要进行分页操作</param>
		/// <param name="customArg">需要处理的记录标记</param>
		/// <param name="pageIndex">当act是PageTo即分页操作时的分页编号</param>
		protected virtual void Act(string actName,string customArg,string pageIndex)
		{
			//2.处理自定义参数
			if(actName == "PageTo") return ;
			// customArg is expected as "ids$extra", for example "12,15$note", which gives ids
			// "12,15". Without a '$' reading part [1] throws. An empty ids part writes an error
			// and ends the response.
			string sqlJugg = customArg.Split(new char[]{'$'})[1];
			string ids = customArg.Split(new char[]{'$'})[0];
                
			if(ids.Length ==0)
			{
				Response.Write("ERROR|参数[ids]的长度为0!");
				Response.End();
			}
		}
		
		
		
		#endregion
		
		/// <summary>
		/// Chooses between two messages by IfSearch when the total count is zero, and returns empty
		/// markup otherwise.
		/// </summary>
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
			// Bill codes are compared with the enum's numeric text ("d" format). The CX bill type
			// is checked first, so a CX bill gets cx_bill even when its status is Canceled.
			if (billType == TransactionEnums.BillType.CXBill.ToString("d"))
				return "class=\"cx_bill\"";
			if (billStatus == TransactionEnums.BillStatus.Canceled.ToString("d"))
				return "class=\"bcx_bill\"";
			return "";
		}
		
		protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
		{
			// No undo link is shown for CX bills or canceled bills. Otherwise the link calls the
			// client function scx with the key and business number.
			if (billType == TransactionEnums.BillType.CXBill.ToString("d") ||
			    billStatus == TransactionEnums.BillStatus.Canceled.ToString("d"))
				return "";
			return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/app_themes/icons/undo.png\" alt=\"撤单\"/></a>";
		}
		
		protected string ShowPrintBillIcon(string billType, string bizNo)
		{
			return "<a href=\"#\" onclick=\"javascript:printBill('" + billType + "','" + bizNo + "');\"><img src=\"/app_themes/icons/print.png\" alt=\"打票\"/></a>";
		}

		protected virtual void ResponseOk()
		{
			  // Response.End stops page processing, so nothing else is written after "ok". The
			  // client reads this bare text as the reply.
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
				// Base value is null. Subclasses return their repeater so BindData has something
				// to bind to.
				return null ;
			}
		}

	}
}
