/*
 * Shows the signed-in member's card as a QR code: on load it fetches the member by MemberID and
 * points imgQRCode at an image page on the same host, passing the card number.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.MyCenter.WebBase;

namespace PRINENOR.Modules.MyCenterMobile.personal
{
    public partial class membercard : PRINENOR.Modules.MyCenter.WebBase.BasePage_Mobile
    {
        public MemberBasicInfo memberInfo;
        private string memberID;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            memberID = this.MemberID;
            if (!string.IsNullOrEmpty(memberID))
            {
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
                // An empty MemberID counts as not found, so the image URL stays unset.
                if (!string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    string thisSitUrl = this.Request.Url.ToString().Replace(this.Request.RawUrl, "");
                    this.imgQRCode.ImageUrl = thisSitUrl + "/admin/QRCodeCreator.aspx?content=" + memberInfo.CardNo;
                }
            }
        }
    }
}
