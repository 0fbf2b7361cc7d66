namespace PRINENOR.BizComponents.Member
{
    public partial class member_change_level
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.DropDownList ddlMemberLevel;

        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;
    }
}
