/*
 * Shows the detail rows of one master stock record, paged in the same act-driven way as the stock
 * list. Page_Load reads masterstockID. On first load it fetches all detail rows once to get the
 * record and page counts, which go into hidden fields together with the id in hfCustomArgs.
 * LoadMainData later reads customArgs from the request, fetches the full detail list for that id
 * again, and sums Stock_Count and Stock_Amount into TotalCount and TotalAmount. It then binds the
 * requested page and returns rpMain as HTML. The three properties keep the id and the totals in
 * ViewState.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Web.Configuration;
using System.Security.Cryptography;

using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

using PRINENOR.FX.Core;
using PRINENOR.FX.Log;

using PRINENOR.Utils;
using PRINENOR.Controls;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.query.stock
{
    /// <summary>
    /// 库存明细列表
    /// </summary>
    public partial class chargeitem_stockdetail_list : MembershopMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// 计价品库存明细业务对象
        /// </summary>
        Stock stock = new Stock();



        /// <summary>
        /// 主库存ID
        /// </summary>
        public int MasterStockID
        {
            // The unboxing cast throws when ViewState has no entry yet, so reading must follow the
            // setter; Page_Load assigns the id on every request that is not an act request.
            get { return (int)this.ViewState["MasterStockID"]; }
            set { this.ViewState["MasterStockID"] = value; }
        }


        /// <summary>
        /// 总数量
        /// </summary>
        public decimal TotalCount
        {
            // This has the same precondition; the first load sets it to zero before any summing.
            get { return (decimal)this.ViewState["TotalCount"]; }
            set { this.ViewState["TotalCount"] = value; }
        }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalAmount
        {
            get { return (decimal)this.ViewState["TotalAmount"]; }
            set { this.ViewState["TotalAmount"] = value; }
        }



        private void Page_Load(object sender, EventArgs e)
        {
            #region ajax方法
            //PageName:act
            string act = base.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool isSuccess = false;
                string errorInfo = null;
                string strResult = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        strResult = base.PageTo();
                        base.Response.Write(strResult);
                        this.Response.End();
                        return;
                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                if (isSuccess)
                    this.ResponseOk();
                else
                    this.ResponseError(errorInfo);
                return;
            }
            #endregion

            MasterStockID = this.context.GetIntFromQueryString("masterstockID");
            // The code treats -1 as an absent or invalid id; the request gets a message and ends.
            if (MasterStockID == -1)
            {
                base.Response.Write("参数[masterstockID]的值无效！");
                base.Response.End();
            }


            if (!this.Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(this.hfCurrPage);

                IfSearch = false;

                SqlCondition = "";

                // The totals are zeroed so the ViewState getters have values even when no detail
                // rows are ever summed.
                TotalCount = 0.0M;
                TotalAmount = 0.0M;

                // The count comes from the full detail list for this id; no SQL filter is
                // involved, which is why SqlCondition stays empty.
                var dtDetail = this.stock.GetStockDetailDataList(MasterStockID);
                RdCnt = dtDetail != null ? dtDetail.Rows.Count : 0;
                PageCnt = this.GetPageCount(RdCnt, PageSize);

                this.hfSQLCondition.Value = SqlCondition;
                this.hfRdCnt.Value = RdCnt.ToString();
                this.hfPageCnt.Value = PageCnt.ToString();
                this.hfPageSize.Value = PageSize.ToString();
                // The id reaches later paging requests through hfCustomArgs, which LoadMainData
                // reads back as customArgs.
                this.hfCustomArgs.Value = MasterStockID.ToString();
            }
        }


        /// <summary>
        /// 加载主体数据
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                string customArgs = Request["customArgs"];

                // int.Parse throws on a missing or non-numeric customArgs; the catch below turns
                // that into false, with the exception message as result.
                var dtTmp = this.stock.GetStockDetailDataList(int.Parse(customArgs));

                // The totals cover every detail row, not just the page shown: counts of 2, 3 and 5
                // give a TotalCount of 10 whatever the page size. An empty list leaves the earlier
                // totals unchanged.
                if (dtTmp != null && dtTmp.Rows.Count > 0)  //合计
                {
                    this.TotalCount = Convert.ToDecimal(dtTmp.Compute("SUM(Stock_Count)", ""));
                    this.TotalAmount = Convert.ToDecimal(dtTmp.Compute("SUM(Stock_Amount)", ""));
                }

                base.BindDataAndPager(currPage, dtTmp);

                PRINENOR.Utils.Control control = new PRINENOR.Utils.Control();
                result = control.RenderControl(this.rpMain);
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Gives the base class rpMain as the repeater that paging binds to.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }
}
