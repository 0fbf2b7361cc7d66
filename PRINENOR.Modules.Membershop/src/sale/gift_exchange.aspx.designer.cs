namespace PRINENOR.Modules.Membershop.sale
{
    public partial class gift_exchange
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox txtItemName;

        protected global::System.Web.UI.WebControls.HiddenField txtItemName_hiddenValue;

        protected global::PRINENOR.Controls.TextBox txtTotalAmount;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}
