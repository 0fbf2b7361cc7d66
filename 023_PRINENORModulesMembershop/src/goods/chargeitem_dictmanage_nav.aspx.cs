using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Config.Web;
using PRINENOR.FX.Core.SystemInfo;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.goods
{
    public class chargeitem_dictmanage_nav : BasePage
    {
        #region 控件声明
        protected HtmlForm Form1;
        #endregion

        #region Form_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            //防止直接打开到这页面上来了
            if (SoftInfo.SoftType == "1")
            {
                Response.Redirect("chargeitem_editlist.aspx", true);
            }
        }
        #endregion

    }
}
