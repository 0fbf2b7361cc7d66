/*
 * Shows the current shop's vouchers that still have quantity left to hand out, newest voucher code
 * first, in a repeater, and puts a no-record notice in a label when there are none.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data;

using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Log;
using PRINENOR.FX.WebBase;

using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.Controls.Pager;
using PRINENOR.Modules.ObneVel.Core.Business.Voucher;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class voucher_selectvoucher_step1 : BasePage_EditList_Pager_NoFresh
    {
        #region 全局变量
        /// <summary>
        /// 业务逻辑类
        /// </summary>
        PRINENOR.Modules.ObneVel.Core.Business.Voucher.Voucher voucher = new PRINENOR.Modules.ObneVel.Core.Business.Voucher.Voucher();

        #endregion

        /// <summary>
        /// 网页加载事件
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The query and binding run only on the first request, so postbacks skip them.
            if (!this.Page.IsPostBack)
            {
                // The filter keeps only rows whose Got_Quantity exceeds Distributed_Quantity, so a
                // voucher with 5 got and 5 distributed is left out.
                DataTable dt = voucher.GetShopVoucherDictDataList(this.ShopCode, "Got_Quantity>Distributed_Quantity", "Voucher_Code DESC");
                this.myRepeater.DataSource = dt;
                this.myRepeater.DataBind();
                // An empty table makes the repeater render nothing, so the label carries the
                // message instead.
                if (dt.Rows.Count == 0) { this.lblHidden.Text = "<div class='noRecord'>暂无可用代金券.</div>"; }
            }
        }
    }
}
