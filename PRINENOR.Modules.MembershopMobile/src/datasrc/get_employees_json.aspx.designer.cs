namespace PRINENOR.Modules.MembershopMobile.datasrc
{
    public partial class get_employees_json
    {
        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
