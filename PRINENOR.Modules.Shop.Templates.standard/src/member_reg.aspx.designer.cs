namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class member_reg
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.TextBox txtUserID;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvUserID;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator3;

        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator4;

        protected global::System.Web.UI.WebControls.TextBox txtPasswordConfirm;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;

        protected global::System.Web.UI.WebControls.CompareValidator CompareValidator1;

        protected global::System.Web.UI.WebControls.TextBox txtMobileNo;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;

        protected global::System.Web.UI.WebControls.TextBox txtMobileVerificationCode;

        protected global::System.Web.UI.WebControls.TextBox txtImageVerificationCode;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
