/*
 * Declares the portal home page on BasePage, with its form and script manager controls; its load
 * handler is empty, so all output comes from markup and the base class.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop
{
    /// <summary>
    /// 功能：社区版-门户版-首页
    /// 日期：2013-05-27 17:19
    /// </summary>
    public class _welcome : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;

        private void Page_Load(object sender, EventArgs e)
        {
        }
    }//Class_end
}//Namespace_end
