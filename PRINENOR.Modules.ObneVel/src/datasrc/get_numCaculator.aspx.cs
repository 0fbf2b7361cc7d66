/*
 * Declares an ASP.NET Web Forms page deriving from BasePage_Edit; its code-behind holds one form
 * field and an empty load handler, adding no behavior of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.datasrc
{
    public class get_numCaculator : BasePage_Edit
    {
        /// <summary>
        /// Protected so the generated page class can bind it to the server form with matching ID.
        /// </summary>
        protected HtmlForm Form1;

        /// <summary>
        /// Left empty; loading the page runs nothing here.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
          
        }


    }
}
