namespace PRINENOR.Modules.MyCenterMobile.personal
{
    public partial class upgrade
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater rpMemberLevelUpgradeRules;
    }
}
