/*
 * Lists the enabled categories of service-type charge items, in Order_Index order, by binding them
 * to the rpCategories repeater. The lookup runs on the first request only, so postbacks skip it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using Control = PRINENOR.Utils.Control;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.MyCenterMobile.appointment
{
    public partial class item_appointment : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadCategories();
            }
        }

        private void LoadCategories()
        {
            //加载项目分类列表
            string sqlCondition = "Status='" + DictDataStatus.Enabled.ToString("d") +
                "' AND Item_Type='" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem).ToString("d") +
                "'";

            DataTable categories = ChargeItemCategory.GetDataList(sqlCondition, "Order_Index ASC");
            rpCategories.DataSource = categories;
            rpCategories.DataBind();
        }
    }
}
