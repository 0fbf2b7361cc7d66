namespace PRINENOR.Modules.Membershop.memberservice
{
    public partial class servicecard_renew
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::PRINENOR.Controls.TextBox txtRenewNumber;

        protected global::System.Web.UI.WebControls.DropDownList ddlRenewUnit;

        protected global::PRINENOR.Controls.TextBox txtRenewAmount;

        protected global::System.Web.UI.WebControls.DropDownList ddlPayTypes;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
