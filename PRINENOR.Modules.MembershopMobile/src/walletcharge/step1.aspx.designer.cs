namespace PRINENOR.Modules.MembershopMobile.walletcharge
{
    public partial class wallet_charge_step1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtMobileNo;
    }
}
