/*
 * Shows a QR code that opens the mobile member center on the current host. The scheme, host and
 * port of this request are joined to the mobile default page path, and that URL is passed as the
 * content parameter to the admin QR-code page. Because it is set only on first load, later
 * postbacks rely on the stored ImageUrl.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using VAGMember = PRINENOR.BizComponents.Member.API;
using VAGMemberEntities = PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.Modules.MyCenter
{
    public class mobile : PRINENOR.Modules.MyCenter.WebBase.BasePage_Edit
    {
        protected HtmlForm Form1;
        protected Image imgQRCode;

        #region 页面初始化事件
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                string curPageFullUrl = Request.Url.GetLeftPart(UriPartial.Authority);
                string QRCodeContent = curPageFullUrl + "/mycenter/mobile/default.aspx";
                this.imgQRCode.ImageUrl = curPageFullUrl + "/admin/QRCodeCreator.aspx?content=" + QRCodeContent;
            }
        }
        #endregion
   }
}
