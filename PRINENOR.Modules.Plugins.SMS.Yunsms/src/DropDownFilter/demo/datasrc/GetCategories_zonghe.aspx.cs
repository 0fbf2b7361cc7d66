/*
 * Declares the page class for this data-source page, with only a form field and no code of its
 * own.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace DropDownFilter.demo.datasrc
{
    public partial class GetCategories_zonghe : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
