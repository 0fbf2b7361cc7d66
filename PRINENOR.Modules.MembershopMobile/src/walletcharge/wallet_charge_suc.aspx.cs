/*
 * Charge success page whose code-behind does nothing on load; what it shows comes from its markup,
 * and any per-request work is whatever BasePage_Admin does.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.Modules.MembershopMobile.WebBase;

using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;


using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Models.Charge;


using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Sale.Activity;

namespace PRINENOR.Modules.MembershopMobile.walletcharge
{
    public partial class wallet_charge_suc : BasePage_Admin
    {        
        /// <summary>
        /// Left empty: no query string or form value is read here, and no data is loaded or bound.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }

    }
}
