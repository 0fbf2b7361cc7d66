namespace DropDownFilter.demo.datasrc
{
    public partial class GetCustomers_zonghe
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
