/*
 * Backs the charge-success page. It has only a form field and runs no server code of its own on
 * load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Modules.Plugins.Payment;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.MembershopMobile.consume
{
    public class consume_charge_suc : BasePage_Admin
    {
        protected HtmlForm Form1;

        /// <summary>
        /// Nothing happens on load. Any per-charge data the page shows is not loaded here.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
