namespace PRINENOR.Modules.ObneVel.MyCenterMobile.giftshop
{
    public partial class settle
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox txtName;

        protected global::PRINENOR.Controls.TextBox txtMobileNo;

        protected global::PRINENOR.Controls.TextBox txtPhone;

        protected global::PRINENOR.Controls.TextBox txtAddress;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
