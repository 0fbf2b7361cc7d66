namespace PRINENOR.BizComponents.Member
{
    public partial class member_upgrade
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater rpMemberLevelUpgradeRules;

        protected global::System.Web.UI.WebControls.Label lblHidden;

        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;
    }
}
