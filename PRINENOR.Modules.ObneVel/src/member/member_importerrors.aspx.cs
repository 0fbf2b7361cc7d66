/*
 * Shows the failed rows of the last member import. On first load it binds the DataTable that
 * member_import stored in Session to the repeater, and when no such entry exists the repeater is
 * left unbound and empty.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.member
{
    public partial class member_importerrors : BasePage
    {
        private void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                if (Session["MEMBER_IMPORTERRORS"] != null)
                {
                    DataTable dt = (DataTable)Session["MEMBER_IMPORTERRORS"];
                    this.myRepeater.DataSource = dt;
                    this.myRepeater.DataBind();

                }
            }
            
        }
    }
}
