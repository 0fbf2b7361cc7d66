namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class member_login
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.TextBox txtMobileNo;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvUserID;

        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvPassword;

        protected global::System.Web.UI.WebControls.Button btnSubmit;

        protected global::System.Web.UI.WebControls.Label lblLoginInfo;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
