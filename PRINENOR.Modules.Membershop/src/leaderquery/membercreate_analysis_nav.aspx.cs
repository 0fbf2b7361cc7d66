/*
 * Backs a page whose Page_Load handler is empty, so any behaviour comes from its markup and the
 * module's BasePage it inherits.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using System.Data.SqlClient;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    public partial class membercreate_analysis_nav : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        #region Page_Load
        private void Page_Load(object sender, EventArgs e)
        {

        }
        #endregion

    }
}
