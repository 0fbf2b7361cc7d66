/*
 * Code-behind for a page that inherits the module's BasePage and does no work of its own when it
 * loads; the head and form fields map to controls in its markup.
 */
using System;
using System.Web;
using System.Web.UI;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Log;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;

namespace PRINENOR.Modules.ObneVel
{
    public class _welcome : PRINENOR.Modules.ObneVel.WebBase.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        private void Page_Load(object sender, EventArgs e)
        {
        }


    }
}
