namespace PRINENOR.Modules.Shop.Admin.sale
{
    public partial class payment_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::System.Web.UI.WebControls.DropDownList ddlPayTypes;
        protected global::PRINENOR.Controls.TextBox txtPayTypeName;
        protected global::System.Web.UI.WebControls.RadioButtonList rblTransactionType;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
