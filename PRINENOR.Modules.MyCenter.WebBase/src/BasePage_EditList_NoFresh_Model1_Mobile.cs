/*
 * Base class for mobile member-centre list pages without paging, which load data on request and
 * render it through a Repeater. OnInit seeds the ViewState-backed RdCnt, SqlCondition, IfSearch
 * and OrderBy before base initialization, so their getters, which cast ViewState entries directly,
 * have values to read. Derived pages override LoadMainData to fetch rows for SqlCondition and pass
 * them to BindData, and override RpMainData to supply the Repeater. PageTo drives the load and
 * returns LoadMainData's result message. The remaining helpers build markup fragments for bill
 * rows and write plain-text replies.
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
	/// 会员中心列表页继承此类，主要是显示数据
	/// 版本：1.0
	/// 日期：2014-3-28
	/// </summary>
	public class BasePage_EditList_NoFresh_Model1_Mobile : BasePage_Mobile
	{
		public int RdCnt
		{
			// The cast needs a stored value; reading before OnInit has set one throws.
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
			set{ this.ViewState["IfSearch"] = value ; }
		}

		public string OrderBy
		{
			get{ return this.ViewState["OrderBy"].ToString(); }
			set{ this.ViewState["OrderBy"] = value ; }
		}

		public int chkNum = 0 ;
		public string pageInfo ;
		public int currPage;

		public string act;
		public string result;
		
		protected override void OnInit(EventArgs e)
		{
			// Starts true, so an empty list shows the "no matching records" text rather than "no
			// records".
			this.IfSearch = true;

			//默认初始查询条件
			this.SqlCondition = "1>0";
			// Starts at 0, so ShowNoRecordInfo reports an empty list until BindData stores a
			// count.
			this.RdCnt = 0;
		    this.OrderBy = "";

			base.OnInit(e);
		}

		#region 页面加载显示函数
		/// <summary>
		/// 页面加载返回数据
		/// </summary>
		/// <returns>返回数据结构</returns>
		public virtual string PageTo()
		{
			string result = null;
			this.LoadMainData(this.SqlCondition,out result);
			return result;
		}
		
		/// <summary>
		/// The default does nothing and succeeds; result stays null unless an exception is caught,
		/// in which case it holds the message.
		/// </summary>
		protected virtual bool LoadMainData(string sqlCondition,out string result)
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
 
		protected virtual void BindData(System.Data.DataTable dtbMain)
		{
			// Counts only the rows of the table just bound; chkNum and RdCnt both take this count.
			// A null table throws here.
			int RdCnt = dtbMain.Rows.Count;
			
			chkNum = RdCnt; 
			this.RdCnt = RdCnt;
						
			// RpMainData returns null unless a derived class overrides it, so binding needs that
			// override.
			this.RpMainData.DataSource = dtbMain ;
			this.RpMainData.DataBind();
		}
		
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
		
		/// <summary>
		/// A CXBill type takes precedence over a canceled status; both are compared against the
		/// enum's numeric string from the "d" format.
		/// </summary>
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
			// Bills that are already CXBill or canceled get no cancel link.
			if (billType == TransactionEnums.BillType.CXBill.ToString("d") ||
			    billStatus == TransactionEnums.BillStatus.Canceled.ToString("d"))
				return "";
			return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/app_themes/icons/undo.png\" alt=\"撤单\"/></a>";
		}
		
		protected string ShowPrintBillIcon(string billType, string bizNo)
		{
			return "<a href=\"#\" onclick=\"javascript:printBill('" + billType + "','" + bizNo + "');\"><img src=\"/app_themes/icons/print.png\" alt=\"打票\"/></a>";
		}
		#endregion


		protected virtual void ResponseOk()
		{
			  // Response.End stops the rest of the page from running after the plain "ok" text is
			  // written.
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
