/*
 * Lists released gifts one page at a time, optionally limited by a withdraw-date range taken from
 * the query string. A first, non-postback load builds the SQL filter, counts the matching rows and
 * puts the filter, row count, page count and page size into hidden fields that go to the browser
 * with the page. A request carrying act=PageTo skips that setup, takes the base pager path and
 * writes its string straight to the response. LoadMainData, an override of the base hook, fetches
 * one page of gifts, binds rpMain and returns its rendered HTML.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;
using ReleaseStatus = PRINENOR.Modules.Membershop.Core.Enums.GiftShop.Gift.ReleaseStatus;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.Modules.MyCenterMobile.mainbiz.giftshop
{
    public partial class gift_list : BasePage_EditList_Pager_NoFresh_Model1
    {
        private PRINENOR.Modules.Membershop.Core.Business.GiftShop.Gift gift = new PRINENOR.Modules.Membershop.Core.Business.GiftShop.Gift();

        private void Page_Load(object sender, EventArgs e)
        {
            //异步操作
            string strActionType = Request.QueryString["act"];
            // Any act value turns the request into an asynchronous call that writes its own
            // response and returns before the normal page setup runs.
            if (!string.IsNullOrEmpty(strActionType))
            {
                bool result = false; string errorInfo = null;
                string strResult = string.Empty;

                switch (strActionType)
                {
                    case "PageTo"://换页
                        {
                            strResult = PageTo();

                            // The pager's string is written as it is, and Response.End ends the
                            // request, so none of the page markup follows it.
                            Response.Write(strResult);
                            Response.End();
                            return;
                        }
                    default:
                        {
                            errorInfo = "未知的参数值：act=" + strActionType;
                            break;
                        }
                }

                // Only an unrecognized act reaches this line, so result is still false and the
                // error text naming that act is sent.
                if (result) { ResponseOk(); } else { ResponseError(errorInfo); }
                return;
            }

            if (!Page.IsPostBack)
            {
                //保存当前页页码
                SaveCurrentPageIndex(hfCurrPage);

                #region 绑定数据

                //查询条件
                IfSearch = false;
                // The filter always starts with the released status, written as the enum's numeric
                // value, so unreleased gifts never appear whatever dates are given.
                SqlCondition = "Is_Released='" + ((int)ReleaseStatus.Released).ToString("d") + "'";
                string begindate = Request.QueryString["begindate"];
                // A begin date is added only when it is non-empty and passes
                // DataValidator.IsDateTime; otherwise it is ignored and the range stays open on
                // that side.
                if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                {
                    SqlCondition += " AND Withdraw_Date>='" + begindate + "'";
                    IfSearch = true;
                }
                string enddate = Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                {
                    DateTime end = DateTime.Parse(enddate);
                    // The end bound is moved to the next day and compared with '<', so gifts
                    // withdrawn at any time on the end day are kept: an end of day 5 gives a bound
                    // of midnight on day 6.
                    string judgeDate = end.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                    SqlCondition += " AND Withdraw_Date<'" + judgeDate + "'";
                    IfSearch = true;
                }

                RdCnt = gift.GetDataListCnt(SqlCondition);
                PageCnt = base.GetPageCount(RdCnt, PageSize);

                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();

                #endregion
            }

        }

        /// <summary>
        /// 装载主数据
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            
            try
            {
                // On SQL2000 RID is cast to int so that the paging order is numeric (9 before 10)
                // and not textual.
                string strSortFieldEx = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
                DataTable dtbList = gift.GetDataList(currPage, PageSize, SqlCondition, strSortFieldEx);

                //装载数据
                base.BindDataAndPager(currPage, dtbList);

                //装载主控件
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return true;

            }
            catch (Exception exp)
            {
                // Any failure is reported through result as the exception message together with
                // false, and is not thrown to the caller.
                result = exp.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds an img tag floated left: a named image is looked up in the "m" folder under the
        /// gift root folder, an empty name falls back to the shared noImage picture, and width and
        /// height are inserted exactly as given.
        /// </summary>
        protected string ShowItemImage(string itemImage, string imageWidth, string imageHeight)
        {
            if (!string.IsNullOrEmpty(itemImage))
            {
                string dftImg = ResourceConfig.GetGiftRootFolder() + @"/m/" + itemImage;
                return "<img src=\"" + dftImg + "\" width=\"" + imageWidth + "\" height=\"" + imageHeight + "\" class=\"fl mr5\" />";
            }
            else
            {
                return "<img src=\"/app_themes/images/itemimage/noImage.jpg\" width=\"" + imageWidth + "\" height=\"" + imageHeight + "\" class=\"fl mr5\" />";
            }
        }

        protected override Repeater RpMainData { get { return rpMain; } }
    }
}
