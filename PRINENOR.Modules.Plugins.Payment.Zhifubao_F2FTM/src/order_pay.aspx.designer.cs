namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM
{
    public partial class order_pay
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox WIDtotal_fee;

        protected global::PRINENOR.Controls.TextBox WIDdynamic_id;

        protected global::System.Web.UI.WebControls.HiddenField hfMemberID;

        protected global::System.Web.UI.WebControls.HiddenField hfBizType;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
