namespace DropDownFilter.demo.datasrc
{
    public partial class GetCategories_zonghe1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
