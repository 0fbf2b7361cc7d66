/*
 * On first load, builds an absolute link to the mobile self-registration page and shows it as a QR
 * code image produced by the admin QR page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.FX.Core.Config;
using DC = PRINENOR.BizComponents.Member.Core.Business;

namespace PRINENOR.BizComponents.Member
{
    /// <summary>
    /// 會員自我申請註冊
    /// </summary>
    public partial class member_register_byself : PRINENOR.BizComponents.Member.ClassLibrary.BasePage_Edit
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip this, so the image URL set on first load is kept.
            if (!Page.IsPostBack)
            {
                // Removing the raw path and query from the full request URL leaves only the
                // scheme, host and port.
                string webAdress = Request.Url.ToString().Replace(Request.RawUrl, "");
                // createType carries the self-registration enum as its decimal integer.
                string memberRegInfo = webAdress + "/mycenter/member_reg_mobile.aspx?createType=" + ((int)Entities.Enums.Member.CreateType.CreateBySelf).ToString("d");
                // The registration URL is passed unencoded, so the '?' and '=' inside it become
                // part of the outer query string.
                this.imgQRCode.ImageUrl = webAdress + "/admin/QRCodeCreator.aspx?content=" + memberRegInfo;
            }
        }
    }
}
