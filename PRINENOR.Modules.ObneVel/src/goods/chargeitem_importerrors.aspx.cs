/*
 * Lists the rows that failed the last charge item import, binding the DataTable that
 * chargeitem_import stores in Session under "GOODS_DICT_IMPORTERRORS" to a Repeater on first load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
  
namespace PRINENOR.Modules.ObneVel.goods
{
    public class chargeitem_importerrors : BasePage
    {
        protected HtmlHead Head1;
        protected HtmlForm Form1;
        protected Repeater myRepeater;

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // With no stored table the Repeater is not bound and renders no rows; the table
                // stays in Session after display.
                if (Session["GOODS_DICT_IMPORTERRORS"] != null)
                {
                    DataTable dt = (DataTable)Session["GOODS_DICT_IMPORTERRORS"];
                    myRepeater.DataSource = dt;
                    myRepeater.DataBind();
                }
            }
        }
    }
}
