namespace PRINENOR.Modules.MyCenter
{
    public partial class findpwd_step2
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div1;

        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator4;

        protected global::System.Web.UI.WebControls.TextBox txtPasswordConfirm;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;

        protected global::System.Web.UI.WebControls.CompareValidator CompareValidator1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
