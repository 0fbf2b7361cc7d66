namespace PRINENOR.Modules.MyCenter.personal
{
    public partial class addr_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::PRINENOR.Controls.TextBox txtName;

        protected global::PRINENOR.Controls.TextBox txtMobileNo;

        protected global::PRINENOR.Controls.TextBox txtAddress;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
