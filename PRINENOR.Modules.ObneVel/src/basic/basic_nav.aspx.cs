/*
 * Code-behind for a page derived from BasePage. Page_Load is empty, so this class adds no
 * behaviour beyond the base class and its single Form1 field.
 */
using System;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class basic_nav : PRINENOR.Modules.ObneVel.WebBase.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
