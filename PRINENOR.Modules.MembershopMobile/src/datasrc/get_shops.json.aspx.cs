/*
 * Lists shops whose Status equals the numeric form of DictDataStatus.Normal, orders them by
 * Shop_Code and binds them to the rpMain repeater for the page markup to render.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.MembershopMobile.datasrc
{
    /// <summary>
    /// 店铺数据源
    /// </summary>
    public partial class get_shops_json : BasePage_Admin
    {
        //记录数
        protected int totalCount = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            //构造查询条件
            string conditon = "Status='" + DictDataStatus.Normal.ToString("d") + "'";
            //读取
            var dt = PRINENOR.BizComponents.SystemBasic.DataInterface.Shop.GetDataList(conditon, "Shop_Code ASC");

            // totalCount is protected so the markup can read it; it holds the row count, which is
            // 0 when no shop matches.
            totalCount = dt.Rows.Count;
            rpMain.DataSource = dt;
            rpMain.DataBind();
        }
    }
}
