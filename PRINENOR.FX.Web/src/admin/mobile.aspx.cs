/*
 * Builds, on first load only, the QR image link. The content parameter is the absolute URL of the
 * mobile member-shop page, and a QR creator page under admin turns it into the image.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PRINENOR.FX.Web.admin
{
    public partial class mobile : PRINENOR.FX.WebBase.BasePage_Admin
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Removing the raw path and query from the full request URL leaves just the
                // scheme, host and port, which serve as the site root for both links.
                string URLStr = Request.Url.ToString().Replace(Request.RawUrl, "");

                string QRcode = URLStr + "/modules/membershop/mobile/default.aspx";
                imgQRCode.ImageUrl = URLStr + "/admin/QRCodeCreator.aspx?content=" + QRcode;
            }
        }
    }
}
