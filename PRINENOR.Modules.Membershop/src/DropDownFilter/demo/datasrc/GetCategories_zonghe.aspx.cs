/*
 * Holds only a reference to an HTML form control as a field, with no methods or other logic.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace DropDownFilter.demo.datasrc
{
    public class GetCategories_zonghe
    {
        protected HtmlForm form1;
    }
}
