/*
 * Code-behind for the sale_analysis_nav page. It derives from the module's BasePage and adds no
 * behaviour of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Controls;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Config;
using System.Data.SqlClient;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    /// <summary>
    /// sale_analysis_nav 的摘要说明
    /// </summary>
    public partial class sale_analysis_nav : PRINENOR.Modules.Membershop.WebBase.BasePage
    {

        /// <summary>
        /// Left empty, so nothing is loaded or bound on a first request or on a postback.
        /// </summary>
        void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
