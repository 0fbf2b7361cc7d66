namespace PRINENOR.Modules.MyCenterMobile.appointment
{
    public partial class item_appointment
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form2;
        protected global::System.Web.UI.WebControls.Repeater rpCategories;
    }
}
