/*
 * Shows one charge item. It reads itemID from the query string and ends the response with a
 * message when the value is -1 or when no item is found. Otherwise the loaded entity stays in the
 * public itemInfo field for the page to read.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using Control = PRINENOR.Utils.Control;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.MyCenterMobile.appointment
{
    public partial class item_view : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        private int itemID;

        private void Page_Load(object sender, System.EventArgs e)
        {
            itemID = context.GetIntFromQueryString("itemID");
            if (itemID == -1)
            {
                Response.Write("参数[itemID]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                // The item is loaded only on the first request. On a postback itemInfo keeps its
                // empty default.
                itemInfo = ChargeItem.GetEntity(itemID);
                if (itemInfo == null || itemInfo.RID == 0)
                {
                    Response.Write("该项目不存在或已删除！");
                    Response.End();
                }
            }
        }

        public ChargeItemInfo itemInfo = new ChargeItemInfo();
    }
}
