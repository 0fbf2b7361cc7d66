/*
 * On first load, binds the shop's voucher rows to rpMain, sorted by Voucher_Code descending, and
 * shows a no-record notice in lblHidden when nothing is returned.
 */
using System;
using System.Data;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Controls;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.WebBase;
using System.Web.UI;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;
using PRINENOR.Modules.Membershop.Core.Business.Voucher;

namespace PRINENOR.Modules.Membershop.sale
{
    public partial class voucher_selectvoucher_step1 : BasePage_EditList_Pager_NoFresh
    {
        private Voucher voucher = new Voucher();

        #region Page_Load
        private void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip the query and rebinding.
            if (!Page.IsPostBack)
            {
                // Keeps only rows whose Got_Quantity exceeds Distributed_Quantity, e.g. got 10,
                // distributed 7 stays, 10 and 10 drops.
                DataTable dt = voucher.GetShopVoucherDictDataList(ShopCode, "Got_Quantity>Distributed_Quantity", "Voucher_Code DESC");

                rpMain.DataSource = dt;
                rpMain.DataBind();

                if (dt.Rows.Count == 0)
                {
                    lblHidden.Text = "<div class='noRecord'>暂无可用代金券.</div>";
                }
            }
        }
        #endregion

    }
}
