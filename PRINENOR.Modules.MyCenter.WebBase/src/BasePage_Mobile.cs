/*
 * Sets up base pages for the member center's mobile pages. One base sends login redirects to the
 * mobile root. The other keeps list state (row count, search condition, ordering) in ViewState and
 * registers a client callback script at init. It routes each callback argument "action|arg|page"
 * to Act and returns the result field to the client. Subclasses supply the Repeater and call
 * BindData.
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

namespace PRINENOR.Modules.MyCenter.WebBase
{
	/// <summary>
	/// 会员中心用于手机页面
	/// 版本：1.0
	/// 日期：2014-3-28
	/// </summary>
	public class BasePage_Mobile : BasePage
	{
		protected override string LoginPageURL
		{
		    get
		    {
				// Appends "/login.aspx" to RootPath_Mobile, so a root of "/m" yields
				// "/m/login.aspx".
				return RootPath_Mobile + "/login.aspx" ;
			}
		}
		
	} 
	
 
	/// <summary>
	/// 父子模式下，使用Ajax进行数据管理，进行增删改的情形
	/// 版本：1.0
	/// 日期：2014-3-16
	/// </summary>
	public class BasePage_EditList_NoFresh_Mobile : BasePage_Mobile, ICallbackEventHandler
	{
		public int RdCnt
		{
			// The unboxing cast fails if the entry is missing, so this getter relies on OnInit
			// having stored a default first.
			get{ return (int)this.ViewState["RdCnt"]; }
			set{ this.ViewState["RdCnt"] = value ; }
		}

		public string SqlCondition
		{
			get{ return this.ViewState["SqlCondition"].ToString(); }
			set{ this.ViewState["SqlCondition"] = value; }
		}
	
		public bool IfSearch
		{
			get{ return (bool)this.ViewState["IfSearch"]; }
			set{ this.ViewState["IfSearch"] = value; }
		}

		public string OrderBy
		{
			get{ return this.ViewState["OrderBy"].ToString(); }
			set{ this.ViewState["OrderBy"] = value ; }
		}

		public int chkNum = 0 ;
		public string act;
		public string result;
		public string keywords_ToolTip = "在此输入关键词";
 
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			this.IfSearch = true;
			// "1>0" is always true, so the condition matches every row until a search replaces it.
			this.SqlCondition = "1>0";
			this.RdCnt = 0;
		    this.OrderBy = "";

			// Builds a client function doCallBack(arg) that sends arg to the server asynchronously
			// and hands the reply to the client function receiveServerResult.
			string cbReference = Page.ClientScript.GetCallbackEventReference(this, "arg_clientSendToServer", "receiveServerResult", null, true);
			string callbackScript = "function doCallBack(arg_clientSendToServer){" + cbReference + ";};";
			Page.ClientScript.RegisterStartupScript(this.GetType(), "", callbackScript, true);
		}


		protected virtual void BindData(System.Data.DataTable dtbMain)
		{
			// The local RdCnt shadows the property, and the row count is copied into both chkNum
			// and ViewState.
			int RdCnt = dtbMain.Rows.Count;

			chkNum = RdCnt; 
			this.RdCnt = RdCnt;
						
			// RpMainData returns null in this class, so a subclass must override it before
			// BindData runs.
			this.RpMainData.DataSource = dtbMain ;
			this.RpMainData.DataBind();
		}
		
		#region ICallbackEventHandler Members
		
		/// <summary>
		/// Returns whatever an Act override stored in result, and null if nothing did.
		/// </summary>
		public virtual string GetCallbackResult()
		{
			return result;
		}

		public virtual void RaiseCallbackEvent(string eventArgument)
		{
			//确定操作
			if(eventArgument.IndexOf("|")>0)
			{
				//1.核心参数内容
				string actName = eventArgument.Split(new char[]{'|'})[0];
				// Needs at least three '|' parts: "Del|3,5$x|1" gives actName "Del", customArg
				// "3,5$x" and pageIndex "1", while fewer parts throw.
				string customArg = eventArgument.Split(new char[]{'|'})[1];
				string pageIndex = eventArgument.Split(new char[]{'|'})[2];
				//执行提交方法
				this.Act(actName,customArg,pageIndex);
			}
			else
			{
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
			// customArg needs a '$': "3,5$x" gives ids "3,5" and sqlJugg "x", and a missing '$'
			// throws.
			string sqlJugg = customArg.Split(new char[]{'$'})[1];
			string ids = customArg.Split(new char[]{'$'})[0];
                
			if(ids.Length ==0)
			{
				Response.Write("ERROR|参数[ids]的长度为0!");
				Response.End();
			}
		}
		
		
		
		#endregion
		
		public virtual string ShowNoRecordInfo()
		{
			if (RdCnt == 0)
			{
				// IfSearch defaults to true, so the "no matching records" text is shown unless a
				// page clears it.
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

		protected virtual void ResponseOk()
		{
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
