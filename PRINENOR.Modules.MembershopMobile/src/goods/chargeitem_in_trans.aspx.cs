/*
 * Runs the step that closes the stock-account initialization for the current shop. An AJAX request
 * with act=fininshInit calls FinishInit, which asks Stock to mark initialization as finished and
 * answers with ResponseOk or ResponseError. On a normal first load the page asks Stock whether the
 * shop is already initialized and, if so, sends the user to chargeitem_in.aspx so this step cannot
 * be repeated.
 */
using System;

/// <summary>
/// 交接班，结束后进入下一阶段
/// </summary>
namespace PRINENOR.Modules.MembershopMobile.goods
{
    using PRINENOR.Modules.Membershop.Core.Business.Goods;
    using PRINENOR.Modules.MembershopMobile.WebBase;

    public partial class chargeitem_in_trans : BasePage_Admin
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            #region 响应AJAX请求：act不为空时
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                bool operateSuccess = false;
                string errorInfo = null;

                switch (act)
                {
                    // The act value is compared literally, so a request must send exactly this
                    // spelling to reach FinishInit.
                    case "fininshInit":
                        operateSuccess = FinishInit(out errorInfo);

                        break;
                }

                // Only a successful FinishInit reaches ResponseOk; every other act value, or a
                // failed finish, falls through to ResponseError.
                if (operateSuccess)
                {
                    ResponseOk();

                    return;
                }

                if (string.IsNullOrEmpty(act))
                {
                    errorInfo = "未知的参数值：act=" + act;
                }

                ResponseError(errorInfo);
                return;
            }
            #endregion

            if (!Page.IsPostBack)
            {
                //验证是否已经初始化
                bool isInit = false;

                // The result comes back only through the out parameter isInit; the method's return
                // value is not used.
                new Stock().CheckStockInitStatus(this.ShopCode, out isInit);

                //已经结束
                if (isInit)
                {
                    // Passing true ends the response, so an already initialized shop never gets
                    // this page rendered.
                    Response.Redirect("chargeitem_in.aspx", true);
                }
            }
        }

        /// <summary>
        /// 完成库存账目初始化：交接班，将锁定库存关系/客户/供应商等等
        /// </summary>
        private bool FinishInit(out string errorInfo)
        {
            // Both a false return from FinishStockInit and any exception become a false result
            // with a message, so the caller never sees an exception and errorInfo stays empty only
            // on success.
            errorInfo = string.Empty;

            try
            {
                bool ret = new Stock().FinishStockInit(ShopCode);

                if (!ret)
                {
                    errorInfo = "更新初始化完成标记失败！";
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "操作失败：" + ex.Message;
                return false;
            }
        }
    }
}
