/*
 * Lists the failed merchant import rows that the import page leaves in Session under
 * MERCHANT_IMPORTERRORS, binding that table to the repeater on first load; when Session holds no
 * such entry, the repeater is left unbound.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace PRINENOR.Modules.Membershop.basic
{
    public partial class merchant_importerrors : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                if (Session["MERCHANT_IMPORTERRORS"] != null)
                {
                    System.Data.DataTable dtbErrors = (System.Data.DataTable)Session["MERCHANT_IMPORTERRORS"];

                    this.rpMain.DataSource = dtbErrors;
                    this.rpMain.DataBind();
                }
            }
        }
    }
}
