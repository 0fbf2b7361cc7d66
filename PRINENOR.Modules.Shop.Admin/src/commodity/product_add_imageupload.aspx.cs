/*
 * Declares a page class derived from BasePage_Edit whose Page_Load handler has an empty body, so
 * this class runs no logic of its own on any request.
 */
using System;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.WebBase;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.Shop.Core.Business.Members;
using PRINENOR.Modules.Shop.Core.Business.Products;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class product_add_imgeupload : PRINENOR.Modules.Shop.WebBase.BasePage_Edit
    {

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
