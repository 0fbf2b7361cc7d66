namespace PRINENOR.Modules.MembershopMobile.pointcard
{
    public partial class pointcard_charge_step1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.RadioButtonList rblChargeType;

        protected global::PRINENOR.Controls.TextBox txtMobileNo2;
    }
}
