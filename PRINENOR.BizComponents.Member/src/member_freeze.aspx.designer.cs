namespace PRINENOR.BizComponents.Member
{
    public partial class member_freeze
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;
    }
}
