/*
 * Holds only a protected HtmlForm field and no other members or logic.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace DropDownFilter.demo.datasrc
{
    public class GetCategories_zonghe
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
