namespace PRINENOR.Modules.Membershop.basic
{
    public partial class payment_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected global::System.Web.UI.WebControls.Literal litEditResult;
        protected global::PRINENOR.Controls.TextBox txtPayTypeCode;
        protected global::PRINENOR.Controls.TextBox txtPayTypeName;
        protected global::System.Web.UI.WebControls.DropDownList ddlPaymentInterfaces;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
