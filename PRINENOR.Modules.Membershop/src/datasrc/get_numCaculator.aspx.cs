/*
 * Edit page whose load handler does nothing, so all of its behaviour comes from the BasePage_Edit
 * base it extends.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.FX.Core;

namespace PRINENOR.Modules.Membershop.datasrc
{
    public partial class get_numCaculator : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
