/*
 * Shows a paged list of the device IDs that belong to one stock record, taken from the stockid
 * query string. On the first load the page builds a StockID filter, counts the matching rows and
 * works out the page count. It stores the filter, row count, page count and page size in hidden
 * fields on the client. A later request with act=PageTo is answered with only the HTML for the
 * requested page. LoadMainData builds that HTML by fetching one page sorted by DeviceID, binding
 * it and rendering the repeater.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.MembershopMobile.goods
{
    /// <summary>
    /// 按入库列表
    /// </summary>
    public class chargeitem_stockdeviceID_list : BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// 当前记录的stockid
        /// </summary>
        int stockID;

        private StockDeviceID stockDeviceID = new StockDeviceID();

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfRdCnt;
        protected System.Web.UI.WebControls.HiddenField hfPageSize;
        protected System.Web.UI.WebControls.HiddenField hfPageCnt;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        protected System.Web.UI.WebControls.HiddenField hfSQLCondition;
        protected System.Web.UI.WebControls.HiddenField hfCustomArgs;
        protected System.Web.UI.WebControls.HiddenField hfStockID;

        private void Page_Load(object sender, System.EventArgs e)
        {
            #region 页面请求类型判断（比如执行删除等操作）

            // A non-empty act marks a command request, which writes a short response and returns
            // before any of the normal page setup runs.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool ok = false;
                string error = null;
                string result = string.Empty;
                switch (act)
                {
                    // Response.End ends the request right after the page HTML is written, so the
                    // code after the switch never runs for PageTo.
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        Response.End();
                        break;

                    // Any other act value produces an error message that is sent back through
                    // ResponseError.
                    default:
                        error = "未知的参数值：act=" + act;
                        break;
                }//~switch

                if (ok)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(error);
                }
                return;
            }//~if
            #endregion

            // A value of -1 is treated as invalid, and the request is ended before the hidden
            // field or any query uses it.
            stockID = context.GetIntFromQueryString("stockid");
            if (stockID == -1)
            {
                Response.Write("参数stockid的值无效！");
                Response.End();
            }
            // This is set on every request, postbacks included, so the client always holds the
            // current stock id.
            hfStockID.Value = stockID.ToString();

            if (!Page.IsPostBack)
            {
                //--保存当前页的页标到客户端的
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // For example, stockid=12 gives the condition "StockID=12", which filters both the
                // count and the page queries.
                SqlCondition = "StockID=" + stockID.ToString();

                #region 计算总记录数
                this.RdCnt = stockDeviceID.GetDataListCnt(SqlCondition);
                #endregion

                #region 计算总页数
                PageCnt = base.GetPageCount(this.RdCnt, this.PageSize);
                #endregion

                // These hidden fields keep the paging state on the client, so the first-load
                // values are not computed again on postback.
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = this.RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = this.PageSize.ToString();
            }//~if
        }//~method

        /// <summary>
        /// 加载列表数据
        /// </summary>
        /// <param name="currPage">将要加载的页码</param>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="sqlCondition">SQL查询条件</param>
        /// <param name="result">返回的HTML字符串</param>
        /// <returns></returns>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;

            try
            {
                // A fixed order by DeviceID keeps each page's contents stable from one request to
                // the next.
                string orderBy = "DeviceID ASC";

                //--从数据库获取数据表
                DataTable dt = stockDeviceID.GetDataList(currPage, this.PageSize, SqlCondition, orderBy);

                //--把数据绑定到列表
                base.BindDataAndPager(currPage, dt);
                
                PRINENOR.Utils.Control c = new PRINENOR.Utils.Control();

                // The rendered HTML of the bound repeater is passed back to the caller as result.
                result = c.RenderControl(rpMain);
                return true;
            }
            catch (Exception ex)
            {
                // On failure, result carries the exception message and false tells the caller that
                // it is not HTML.
                result = ex.Message;
                return false;
            }
        }//~func

        #region  各页必须实现的代码==================

        /// <summary>
        /// This gives the base page the repeater that BindDataAndPager fills.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
        #endregion

    }
}
