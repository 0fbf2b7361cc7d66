/*
 * Code-behind with an empty Page_Load, so whatever this page shows comes only from its markup and
 * from the inherited BasePage class.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.CommonEntities;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    public partial class walletcharge_analysis_nav : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        #region 页面加载
        private void Page_Load(object sender, System.EventArgs e)
        {
            
        }
        #endregion
    }
}
