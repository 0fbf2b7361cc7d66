namespace DropDownFilter.demo.datasrc
{
    public partial class GetCustomersWithPage_zonghe
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
