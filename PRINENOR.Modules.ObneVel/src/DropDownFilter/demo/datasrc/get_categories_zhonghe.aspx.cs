/*
 * Declares a page class whose only member is a server-side HTML form field.
 */
namespace DropDownFilter.demo.datasrc
{
    public class GetCategories_zonghe
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
