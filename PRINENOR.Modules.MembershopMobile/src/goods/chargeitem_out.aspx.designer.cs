namespace PRINENOR.Modules.MembershopMobile.goods
{
    public partial class chargeitem_out
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater rpCategories;

        protected global::System.Web.UI.WebControls.DropDownList ddlOutClass;
    }
}
