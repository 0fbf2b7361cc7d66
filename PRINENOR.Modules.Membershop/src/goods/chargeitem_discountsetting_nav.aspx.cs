/*
 * Code-behind for the discount-setting navigation page: it derives from the module's BasePage and
 * adds no logic of its own, and its only declared control is Form1.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.CommonEntities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.Modules.Payonline.Core.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_discountsetting_nav : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        /// <summary>
        /// Left empty, so nothing is bound or set in this class when the page loads, whether on the
        /// first request or on a postback.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
