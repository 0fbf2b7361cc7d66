namespace PRINENOR.FX.Web.entry
{
    public partial class member_login
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblCompanyName;

        protected global::System.Web.UI.WebControls.TextBox txtMobileNo;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvUserID;

        protected global::System.Web.UI.WebControls.TextBox txtMemberName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvPassword;

        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.Button btnSubmit;

        protected global::System.Web.UI.WebControls.Label lblLoginInfo;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
