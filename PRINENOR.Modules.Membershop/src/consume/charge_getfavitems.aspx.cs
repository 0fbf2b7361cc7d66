/*
 * Loads the current shop's favourite items whose d.Status equals the enabled value, sorted by
 * Sort_Index, and binds them to rpMain on every request, postback or not.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.Membershop.consume
{
    /// <summary>
    /// 收银台_取常用商品列表
    /// </summary>
    public partial class charge_getfavitems : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            FavItem favItem = new FavItem();
            // ToString("d") writes the enum's integer value as plain digits, so Status is compared
            // with a numeric string.
            DataTable dtFavItems = favItem.GetDataList("f.Shop_Code='" + this.ShopCode + "' AND d.Status='" + ((int)DictDataStatus.Enabled).ToString("d") + "'", "Sort_Index ASC");

            this.rpMain.DataSource = dtFavItems;
            this.rpMain.DataBind();
        }
    }
}
