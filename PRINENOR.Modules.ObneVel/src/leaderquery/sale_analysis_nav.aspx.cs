/*
 * A page class that adds only a form control field and an empty Page_Load to BasePage, so
 * everything it does on a request comes from what it inherits.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.leaderquery
{
    public class sale_analysis_nav : PRINENOR.Modules.ObneVel.WebBase.BasePage
    {
        #region 页面控件
        protected HtmlForm Form1;
        #endregion

        #region  页面加载和事件响应

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            
        }

        #endregion



    }
}
