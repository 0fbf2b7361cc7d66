/*
 * Every request to this page is sent on to /mycenter/default.aspx; passing true to Redirect ends
 * the response, so nothing after it runs.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Enums;
using PRINENOR.Modules.Shop.Core.Models;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Utils;
namespace PRINENOR.Modules.Shop.Templates.standard
{
    public class mycenter : PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage_Member
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Redirect("/mycenter/default.aspx",true);
        }
    }
}
