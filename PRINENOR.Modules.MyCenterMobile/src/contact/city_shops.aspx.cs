/*
 * Lists the enabled shops of one city, a page at a time. A request carrying act=PageTo is answered
 * with the base class's PageTo output alone, and any other act value gets an error reply. Without
 * act, the first load builds the city filter, counts matching rows and pages, and copies these
 * into hidden fields. The LoadMainData override fetches one page of rows and returns the rendered
 * repeater as HTML.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business;

namespace PRINENOR.Modules.MyCenterMobile.contact
{
	public partial class city_shops : BasePage_EditList_Pager_NoFresh_Model1
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Repeater rpMain;
		private PRINENOR.Modules.Membershop.Core.Business.Basic.Shop shop = new PRINENOR.Modules.Membershop.Core.Business.Basic.Shop();

		protected System.Web.UI.WebControls.HiddenField hfRdCnt;
		protected System.Web.UI.WebControls.HiddenField hfPageSize;
		protected System.Web.UI.WebControls.HiddenField hfPageCnt;
		protected System.Web.UI.WebControls.HiddenField hfCurrPage;
		protected System.Web.UI.WebControls.HiddenField hfSQLCondition;
		protected System.Web.UI.WebControls.HiddenField hfCustomArgs;

		private void Page_Load(object sender, System.EventArgs e)
		{
			string act = Request.QueryString["act"];
			if(!string.IsNullOrEmpty(act))
			{
				bool success = false;
				string  errorInfo = null;
				string result = string.Empty;

				switch(act)
				{
					case "PageTo": 
						result = PageTo();
						Response.Write(result);
						Response.End();
						return;
					default:
						break;
				}

				// success is never set in this method, so every act other than PageTo reaches the
				// error reply below.
				if(success)
				{
					ResponseOk();
					return;
				}

				//参数错误
				errorInfo = "未知的参数值：act=" + act;

				ResponseError(errorInfo);
				return;
			}
			else
			{
				// An empty or missing cityCode writes a message and ends the response before any
				// query runs.
				string cityCode=SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["cityCode"]);
				if(string.IsNullOrEmpty(cityCode))
				{
					Response.Write("参数[cityCode]的值无效！");
					Response.End();
				}
				if(!Page.IsPostBack)
				{
					//修改分页[并且保存Hidden值]
					SaveCurrentPageIndex(hfCurrPage);
					IfSearch=false;
					// Single quotes in the city code are doubled so the value stays inside its
					// quoted SQL literal.
					SqlCondition="Status='"+((int)(DictDataStatus.Enabled)).ToString("d")+"' AND City_Code='"+cityCode.Replace("'", "''")+"'";
					
					RdCnt=shop.GetDataListCnt(SqlCondition);
					PageCnt=GetPageCount(RdCnt,PageSize);

					hfSQLCondition.Value=SqlCondition;
					hfRdCnt.Value=RdCnt.ToString();
					hfPageCnt.Value=PageCnt.ToString();
					hfPageSize.Value=PageSize.ToString();
				}
			}
		}

		/// <summary>
		///加载主要数据
		/// </summary>
		protected override bool LoadMainData(int currPage,int pageSize,string sqlCondition,out string result)
		{
			result=null;
			try
			{
				string orderBy = "Shop_Code ASC";

				// Rows for the requested page are ordered by Shop_Code ascending.
				DataTable dt=shop.GetDataList(currPage,PageSize,SqlCondition,orderBy);
				
				//绑定
				base.BindDataAndPager(currPage,dt);
            
				result=new PRINENOR.Utils.Control().RenderControl(rpMain);
			
				return true;
			}
			catch(Exception ex)
			{
				// On any failure the exception message becomes the result and false is returned
				// instead of rethrowing.
				result=ex.Message;
				return false;
			}
		}

		protected override Repeater RpMainData
		{
			get
			{
				return rpMain;
			}
		}
	}
}
