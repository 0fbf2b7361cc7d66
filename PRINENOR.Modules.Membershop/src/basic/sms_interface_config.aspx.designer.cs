namespace PRINENOR.Modules.Membershop.basic
{
    public partial class sms_interface_config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlInterfaces;
    }
}
