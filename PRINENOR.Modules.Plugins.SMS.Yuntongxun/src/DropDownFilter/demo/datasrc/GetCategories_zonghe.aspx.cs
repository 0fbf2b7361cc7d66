/*
 * Declares only a protected HtmlForm field for the page and holds no logic.
 */
using System.Web;
using System.Web.UI.HtmlControls;

namespace DropDownFilter.demo.datasrc
{
    public class GetCategories_zonghe
    {
        protected HtmlForm form1;
    }
}
