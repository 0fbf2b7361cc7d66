/*
 * Lists a member's wallet charge records with running charge and donation totals. On the first
 * non-postback load it builds a SQL filter from the member ID and either a default six-month
 * Charge_Date range or the keyword and date values in the query string. It counts the rows through
 * WalletCharge, keeps the filter and paging figures in hidden fields and stores the two totals in
 * ViewState. A request with act=PageTo writes the output of PageTo. LoadMainData fetches one page
 * through the same WalletCharge instance and returns the repeater rendered as HTML.
 */
using System;
using System.Globalization;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.member.memberinfo
{
	public class member_walletcharge_list : BasePage_EditList_Pager_NoFresh_Model1 
	{
		public MemberBasicInfo memberInfo;		
		
		protected string memberID = "";
		
		protected HtmlForm Form1;
		protected PRINENOR.Controls.TextBox txtKeywords;
		protected Repeater myRepeater;
		protected HiddenField hfRdCnt;
		protected HiddenField hfPageSize;
		protected HiddenField hfPageCnt;
		protected HiddenField hfCurrPage;
		protected HiddenField hfSQLCondition;
		protected HiddenField hfCustomArgs;
		protected Literal ltStatDateRange;
		protected PRINENOR.Controls.TextBox txtBeginDate;
		protected PRINENOR.Controls.TextBox txtEndDate;
		
		/// <summary>
		/// One WalletCharge instance serves the count, the totals and the page data, all driven by
		/// the SqlCondition string.
		/// </summary>
		WalletCharge charge = new WalletCharge();
		
       
        /// <summary>
        /// 累计充值数
        /// </summary>
        protected decimal TotalCharges
        {
            get
            {
                // A missing ViewState entry converts to 0, so the total reads as zero before the
                // first load has stored it.
                return Convert.ToDecimal(ViewState["TotalCharges"]);
            }
            set
            {
                ViewState["TotalCharges"] = value;
            }
        }
        /// <summary>
        /// 累计赠送数
        /// </summary>
        protected decimal TotalDonates
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalDonates"]);
            }
            set
            {
                ViewState["TotalDonates"] = value;
            }
        }

        private void Page_Load(object sender, System.EventArgs e)
		{
			//获取数据处理方式
			string act = Request.QueryString["act"];
			
			if(!string.IsNullOrEmpty(act))
			{
				bool ifCRUD = false;
				string crudResult=null,strErr = string.Empty;
				
				// act is matched case-sensitively: only PageTo writes data and ends the response.
				// Anything else gets an unknown-parameter message.
				switch(act)
				{
					case "PageTo":
                        strErr = PageTo();
                        Response.Write(strErr);
                        Response.End();
						 
						return;
                    default:
                        crudResult = "未知的参数值：act=" + act;
                        break;
                }
				
				if(ifCRUD)
				{
                    ResponseOk();
				}
				else
				{
					ResponseError(crudResult);
				}
				return;
			}
		
	
			//获取会员编号
			memberID = context.GetStringFromQueryString("memberid");
			
			//验证
			if (String.IsNullOrEmpty(memberID))
			{
				Response.Write("参数[memberid]的值无效！");
				Response.End();
			}
			
			
			// The member is loaded on every request without act, including postbacks.
			memberInfo = Member.GetEntity(memberID);
			
					
			//如果没回传过来
			if(!this.Page.IsPostBack)
			{
                
				//标记是首次调用
				SaveCurrentPageIndex(hfCurrPage);
				
				IfSearch = false;
				
				// Doubling single quotes keeps a quote inside the member ID from closing the SQL
				// string literal early.
				SqlCondition = "MemberID='" + (memberID ?? "").Replace("'", "''") + "'";
				
		
				OrderBy = "RID DESC";
				
				
				#region 默认的查询条件
				//如果是从首页跳转过来的
		        if(Request.QueryString["issearch"] == null)
		        {
					//默认显示最近6个月的统计数据
					DateTime beginDay = DateTime.Today.AddMonths(-6);
		            
					string beginDate = beginDay.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
					
					SqlCondition += " AND Charge_Date>='" + beginDate + "'";
					
					IfSearch = true;

					ltStatDateRange.Text = DateHelper.GetShortDateString(beginDay, "MM.dd") + " ~ 当前";
					
		        }
				else//如果是从列表回传过来的查询条件
				{
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    
                    // The keyword filter needs both keywords and searchfield to be present, but
                    // searchfield only gates it: the match is always on BizNo.
                    string searchfield = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);

                    if (!String.IsNullOrEmpty(keywords) && !String.IsNullOrEmpty(searchfield))
                    {
                        SqlCondition += " AND (BizNo LIKE '%" + keywords + "%')";

                        txtKeywords.Text = keywords;
                        IfSearch = true;
                    }

                    //处理时间查询条件
                    string beginDate = Request.QueryString["begindate"];
                    
					// The raw begindate text goes into the condition once DataValidator accepts
					// it; the label shows it as yyyy.MM.dd.
					if(!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
		            {
						SqlCondition += " AND Charge_Date>='" + beginDate + "'";
						IfSearch = true;
						
						ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);

                        txtBeginDate.Text = beginDate;
					}
					
					string endDate = Request.QueryString["enddate"];
					if(!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
		            {
						DateTime eDay = DateTime.Parse(endDate);
						// Moving the bound to the next day and comparing with < keeps every record
						// from the whole end day.
						DateTime nDay = eDay.AddDays(1);
						string overDate = nDay.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
						
						SqlCondition += " AND Charge_Date<'" + overDate + "'";
						IfSearch = true;
						
						ltStatDateRange.Text += " ~ " + DateTime.Parse(endDate).ToString("MM.dd", CultureInfo.InvariantCulture);

                        txtEndDate.Text = endDate;
					}
					
					//显示当天情况：交易日期搜索，查询 >= "2011-07-25" AND <"2011-07-26" 时，显示文字"今天"
					if(!string.IsNullOrEmpty(beginDate) && beginDate.Equals(endDate) && DataValidator.IsDateTime(beginDate))
		            {
						if(beginDate.Equals(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
						{
							ltStatDateRange.Text = "今天";
						}
						else
						{
							ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("MM.dd", CultureInfo.InvariantCulture);
						}

		            }
				}
                #endregion


                //设置记录总数量
				RdCnt = charge.GetDataListCnt(SqlCondition);
				// The count, the page count and the totals all use the final SqlCondition, so they
				// match the filtered list.
				PageCnt = GetPageCount(RdCnt, PageSize);
				
				// Only this first-load block fills these hidden fields, because act requests
				// return before reaching it.
				hfSQLCondition.Value = SqlCondition;
				hfRdCnt.Value = RdCnt.ToString();
				hfPageCnt.Value = PageCnt.ToString();
				hfPageSize.Value = PageSize.ToString();
				
				decimal totalCharges = 0.0M,totalDonates = 0.0M;
				// Both sums for the same filter come back through out parameters.
				charge.GetTotalCharges(SqlCondition,out totalCharges,out totalDonates);
				
				TotalCharges = totalCharges;
				TotalDonates = totalDonates;
			}//end if 是否首次请求
			
				
		}//end Page_Load
		
		
		//加载主列表数据
		protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
		{
			result = null;
			try
			{
                // On SQL2000, RID is cast to int for the descending order; otherwise RID is sorted
                // directly.
                string orderBy = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC"; ;
				DataTable dt = charge.GetDataList(currPage, PageSize, SqlCondition, orderBy);
				
				BindDataAndPager(currPage, dt);
				
				// Success returns the rendered repeater HTML. Any exception returns its message
				// with false instead.
				result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
				
				return true;
			}
			catch(Exception ex)
			{
				result = ex.Message;
				return false;
			}
		}
		
		
		//主列表 - 数据源链接
		protected override Repeater RpMainData
		{
			get{return myRepeater;}
		}
	}
}
