/*
 * Lists the detail rows of one master stock record, chosen by the masterstockID query value, in
 * pages, and totals their Stock_Count and Stock_Amount. SqlCondition is left empty. Instead,
 * Stock.GetStockDetailDataList returns the whole detail table, once for counting on first load and
 * again in LoadMainData for each page. First load writes the ID into hfCustomArgs, LoadMainData
 * reads it from the customArgs request value, and the totals are kept in ViewState.
 */
using System;
using System.Data;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Goods;

namespace PRINENOR.Modules.MembershopMobile.goods
{
    public partial class chargeitem_stockdetail_list : BasePage_EditList_Pager_NoFresh_Model1
    {
        #region ==界面控件==

        #region 主列表
        protected override System.Web.UI.WebControls.Repeater RpMainData { get { return rpMain; } }
        #endregion

        #endregion

        #region 页面请求处理

        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act is answered here. PageTo writes its output and ends the request, and
            // any other value is answered through ResponseError with a message naming it.
            string act = Request.QueryString["act"];

            #region 将请求转发给AJAX处理方法
            if (!string.IsNullOrEmpty(act))
            {
                bool success = false;
                string result = null;
                string strJs = string.Empty;

                switch (act)
                {
                    case "PageTo":
                        strJs = PageTo();
                        Response.Write(strJs);
                        Response.End();
                        return;
                    default:
                        result = "未知的参数值：act=" + act;
                        break;
                }

                if (success)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(result);
                }
                return;
            }
            #endregion

            #region 读取请求参数
            // A value of -1 is treated as a missing or invalid ID; the message is written and
            // Response.End stops the request.
            MasterStockID = context.GetIntFromQueryString("masterstockID");
            if (MasterStockID == -1)
            {
                Response.Write("参数[masterstockID]的值无效！");
                Response.End();
            }
            #endregion

            if (!Page.IsPostBack)
            {
                #region 初始化分页
                base.SaveCurrentPageIndex(hfCurrPage);
                #endregion

                #region 构建SQL条件
                IfSearch = false;
                SqlCondition = string.Empty;
                #endregion

                // The totals start at zero so that their ViewState entries exist. LoadMainData
                // overwrites them only when detail rows are found.
                TotalCount = 0.0M;
                TotalAmount = 0.0M;

                // The record count is the full row count of the detail table, and a null table
                // counts as zero rows.
                DataTable dtDetail = stock.GetStockDetailDataList(MasterStockID);
                RdCnt = dtDetail == null ? 0 : dtDetail.Rows.Count;
                PageCnt = GetPageCount(RdCnt, PageSize);

                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();

                hfCustomArgs.Value = MasterStockID.ToString();
            }
        }
        #endregion

        #region 分页列表绑定
        private Stock stock = new Stock();

        /// <summary>
        /// 主库存ID
        /// </summary>
        public int MasterStockID
        {
            // The unboxing cast throws when no value was stored, for example on an act request,
            // where Page_Load returns before setting the ID.
            get { return (int)this.ViewState["MasterStockID"]; }
            set { this.ViewState["MasterStockID"] = value; }
        }
        /// <summary>
        /// 库存总数
        /// </summary>
        public decimal TotalCount
        {
            set { this.ViewState["TotalCount"] = value; }
            get { return (decimal)this.ViewState["TotalCount"]; }
        }
        /// <summary>
        /// 库存总额
        /// </summary>
        public decimal TotalAmount
        {
            set { this.ViewState["TotalAmount"] = value; }
            get { return (decimal)this.ViewState["TotalAmount"]; }
        }

        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;

            try
            {
                // The ID is read from the request because Page_Load does not set MasterStockID on
                // act requests. A missing or non-numeric value makes int.Parse throw, and the
                // catch returns that message.
                string masterStockID = Request["customArgs"];
                DataTable dtData = stock.GetStockDetailDataList(int.Parse(masterStockID));

                #region 统计库存总额和总数量
                if (dtData != null && dtData.Rows.Count > 0)
                {
                    // The sums cover every detail row, not only the current page. If every value
                    // in a column is null, Compute returns DBNull, Convert.ToDecimal throws, and
                    // control ends in the catch below.
                    TotalCount = Convert.ToDecimal(dtData.Compute("SUM(Stock_Count)", ""));
                    TotalAmount = Convert.ToDecimal(dtData.Compute("SUM(Stock_Amount)", ""));
                }
                #endregion

                // The whole table goes to the base binder along with the page number, since no
                // page-limited query is made here.
                BindDataAndPager(currPage, dtData);

                Control ctl = new Control();
                result = ctl.RenderControl(rpMain);

                return true;
            }
            catch (Exception exp)
            {
                result = exp.Message;
                return false;
            }
        }
        #endregion
    }
}
