/*
 * Signs a member out by clearing the MEMBER_LOGININFO session entry and expiring the
 * YINGSMMS_MYCENTER cookie that the login pages set. It then redirects to a local returnurl, or
 * otherwise back to login.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace PRINENOR.Modules.MyCenter
{
    public class logout : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.Session["MEMBER_LOGININFO"] = null;
            HttpCookie cookie = new HttpCookie("YINGSMMS_MYCENTER");
            // An expiry of one day in the past tells the browser to delete the cookie; the cookie
            // is sent with no value.
            cookie.Expires = DateTime.Now.AddDays(-1);
            this.Response.Cookies.Add(cookie);
            string returnURL = this.Request.QueryString["returnurl"];
            // The emptiness check must come first, because IsLocalUrl calls StartsWith on the
            // value directly.
            if (!string.IsNullOrEmpty(returnURL) && IsLocalUrl(returnURL))
            {
                this.Response.Redirect(returnURL, true);
            }
            else
            {
                Response.Redirect("login.aspx", true);
            }
        }

        private static bool IsLocalUrl(string url)
        {
            if (url.StartsWith("//") || url.StartsWith("/\\") || url.StartsWith("\\"))
            {
                return false;
            }
            foreach (char c in url)
            {
                // char.IsControl also covers 0x80 to 0x9F, a wider set of characters than the
                // check in login_by_vfycode.
                if (char.IsControl(c))
                {
                    return false;
                }
            }
            Uri parsed;
            return Uri.TryCreate(url, UriKind.Relative, out parsed);
        }
    }
}
