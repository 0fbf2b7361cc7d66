/*
 * Lists the rows that failed in the most recent partial phone-book import. On the first GET it
 * binds the failure DataTable stored in Session to the repeater. Nothing is bound when no such
 * table exists.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.sms
{
    public class sms_telbookcontact_importerrors : BasePage
    {
        protected HtmlForm Form1;
        protected Repeater rpMain;

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Only partial failures write this key, so a later fully successful import leaves
                // the previous failure list in place.
                if (Session["TELBOOKCONTACT_IMPORTERRORS"] != null)
                {
                    DataTable dt = (DataTable)Session["TELBOOKCONTACT_IMPORTERRORS"];
                    rpMain.DataSource = dt;
                    rpMain.DataBind();
                }
            }
        }
    }
}
