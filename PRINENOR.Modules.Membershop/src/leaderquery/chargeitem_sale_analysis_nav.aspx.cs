/*
 * Code-behind for a page that derives from the module's BasePage and adds nothing of its own
 * beyond the Form1 control field and an empty Page_Load.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;

using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Query;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    /// <summary>
    /// 创建日期：2011-08-06
    /// </summary>
    public class chargeitem_sale_analysis_nav : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        /// <summary>
        /// Navigation page with no server logic; links live in the markup.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        /// <summary>
        /// Empty, so no data is loaded or bound on this page and what it shows comes from its
        /// markup and base class.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {

        }
    }
}
