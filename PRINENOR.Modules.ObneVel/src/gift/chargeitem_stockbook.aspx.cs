/*
 * Shows the stock ledger rows for one shop, optionally narrowed to one gift item and a date range.
 * On the first request, Page_Load builds a SQL filter in base.SqlCondition from the shop code, the
 * itemcode query value and the date values, then stores the matching row count in RdCnt. Page
 * changes arrive through Act as "PageTo", which calls LoadMainData with that same filter and
 * renders the repeater into result. The search button runs no query itself; it redirects with the
 * filter in the query string, so the next Page_Load rebuilds it.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.FX.Core.Config;

using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.gift {

	/// <summary>
	/// 创建时间：2008-11-13
	/// 文件名: chargeitem_stockbook
	/// 功能描述:礼品库存台账
	/// </summary>

	public partial class chargeitem_stockbook : BasePage_EditList_Pager_NoFresh {

		/// <summary>
		/// Filled in Page_Load when an item code is given, so the item name can be shown in the
		/// search box.
		/// </summary>
		public GiftDictInfo chargeItemInfo = new GiftDictInfo();
		GiftDict chargeItem = new GiftDict();
		StockBook stockBook = new StockBook();
		
		private void Page_Load(object sender, System.EventArgs e) {

			if (!this.Page.IsPostBack) {
				SaveCurrentPageIndex(hfCurrPage);
				this.IfSearch = false;

				base.SqlCondition ="Shop_Code='"+base.ShopCode+"'";
                string itemCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["itemcode"]);
                if (!String.IsNullOrEmpty(itemCode))
                {
                    chargeItemInfo = chargeItem.GetEntityByCode(itemCode);

                    // A RID of 0 means no item matched the code, so the page writes a message and
                    // stops here.
                    if (chargeItemInfo.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    base.SqlCondition += " AND (Item_Code='" + itemCode + "' AND Shop_Code='"+base.ShopCode+"')";

                    txtItemName_hiddenValue.Value = itemCode;
                    this.txtItemName.Text = chargeItemInfo.Item_Name;

                    this.IfSearch = true;
                }

				// Without issearch, the list defaults to records from today onward; with it, only
				// the dates passed in the query string are used.
				if (Request.QueryString["issearch"] == null) {
					this.txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
					base.SqlCondition += " AND Operate_Date>='" + this.txtBeginDate.Text + "'";
					this.IfSearch = true;
				}
				else {
					// 起始日期
					string beginDate = Request.QueryString["begindate"];
					if (!String.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate)) {
						base.SqlCondition += " AND Operate_Date>='" + beginDate + "'";
						this.txtBeginDate.Text = beginDate;
						this.IfSearch = true;
					}

					string endDate = Request.QueryString["enddate"];
					if (!String.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate)) {
						DateTime edx = System.DateTime.Parse(endDate);
						// The end date is made exclusive on the next day, so a chosen end day D
						// becomes Operate_Date < D+1 and rows at any time on D are kept.
						string realEndDate = edx.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
						
						base.SqlCondition += " AND Operate_Date<'" + realEndDate + "'";
						this.txtEndDate.Text = endDate;
						this.IfSearch = true;
					}
				}


				base.RdCnt = stockBook.GetDataListCnt(base.SqlCondition);
			}
		}

        bool LoadMainData(int currPage)
        {
            try
            {
                // 指定排序方式
                string sSort = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                DataTable dtSource = stockBook.GetDataList(currPage, PageSize, base.SqlCondition, sSort);

                //绑定数据
                BindDataAndPager(currPage, dtSource);

                return true;
            }
            catch (Exception ex)
            {
                // The error text goes into result and false is returned, so Act skips rendering
                // and the message becomes the response.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
		
		protected override void Act(string actName, string customArg, string pageIndex) {
			
			switch(actName) {

				case "PageTo":
					if (!LoadMainData(Int32.Parse(pageIndex))) {
						return;
					}

					result = new PRINENOR.Utils.Control().RenderControl(RpMainData);
					break;

				default:
					// customArg is expected as "names$ids"; an empty names part writes an error
					// and ends the response.
					string ids = customArg.Split('$')[1];
					string names = customArg.Split('$')[0];

					if (names.Length == 0) {
						Response.Write("ERROR|参数[ids]的长度为0!");
						Response.End();
					}

					names.Split(',');
					break;
			}
		}

        protected override Repeater RpMainData
		{
			get
			{
				return this.myRepeater;
			}
		}
		
		public void btnSearch_Click(Object sender, EventArgs e) {
            string itemCode = this.txtItemName_hiddenValue.Value;//礼品代码
			string begindate = this.txtBeginDate.Text.Trim();
			string enddate = this.txtEndDate.Text.Trim();

            // The item code comes from the hidden field, not the visible name; canedit and
            // pagesize are carried over, and issearch=1 makes Page_Load use these dates instead of
            // today.
            string querystring = "itemcode=" + itemCode + "&begindate=" + begindate + "&enddate=" + enddate;
			querystring += "&canedit=";
			querystring += Request.QueryString["canedit"];
			querystring += "&issearch=1";
			
			string goURL = querystring;

			if (!String.IsNullOrEmpty(Request.QueryString["pagesize"])) {
				goURL += "&pagesize=" + Request.QueryString["pagesize"];
			}

			Response.Redirect(Request.CurrentExecutionFilePath + "?" + goURL, true);
		}
	}
}
