/*
 * Lists the enabled shops of one city, sorted by Shop_Code, by binding them to the rpMain
 * repeater. The city comes from the cityCode query value.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using BasePage = PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class appointment_select_shop : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string cityCode = context.GetStringFromQueryString("cityCode");
            // Doubling single quotes keeps the value inside the quoted SQL literal; for example,
            // a'b becomes a''b. A missing value becomes empty and matches shops whose City_Code is
            // empty.
            cityCode = (cityCode ?? String.Empty).Replace("'", "''");
            System.Data.DataTable dataTable = PRINENOR.BizComponents.SystemBasic.DataInterface.Shop.GetDataList("Status='" + (int)DictDataStatus.Enabled + "' AND City_Code='" + cityCode + "'", "Shop_Code ASC");

            this.rpMain.DataSource = dataTable;
            this.rpMain.DataBind();
        }
    }
}
