namespace PRINENOR.Modules.Membershop.basic
{
    public partial class chargeitem_spec_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::PRINENOR.Controls.TextBox txtSpecCode;

        protected global::PRINENOR.Controls.TextBox txtSpecValue;

        protected global::PRINENOR.Controls.TextBox txtPrice;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::System.Web.UI.WebControls.HiddenField hfItemID;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
