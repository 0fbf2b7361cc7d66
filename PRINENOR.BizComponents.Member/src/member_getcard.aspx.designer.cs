namespace PRINENOR.BizComponents.Member
{
    public partial class member_getcard
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox txtNewCardNo;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
