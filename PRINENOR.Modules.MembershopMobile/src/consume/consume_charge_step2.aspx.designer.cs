namespace PRINENOR.Modules.MembershopMobile.consume
{
    public partial class consume_charge_step2
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater rpCategories;

        protected global::System.Web.UI.WebControls.HiddenField hfMemberID;

        protected global::System.Web.UI.WebControls.HiddenField hfMemberLevelCode;

        protected global::System.Web.UI.WebControls.HiddenField hfCustomerType;

        protected global::System.Web.UI.WebControls.HiddenField hfVerifyPassword;

        protected global::System.Web.UI.WebControls.DropDownList ddlPayTypes;

        protected global::System.Web.UI.WebControls.DropDownList ddlWaiters;

        protected global::PRINENOR.Controls.TextBox txtMerchant;

        protected global::System.Web.UI.WebControls.HiddenField txtMerchant_hiddenValue;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;

        protected global::PRINENOR.Controls.TextBox txtQuantity2;

        protected global::PRINENOR.Controls.TextBox txtPrice2;

        protected global::System.Web.UI.WebControls.DropDownList ddlSpecs;

        protected global::PRINENOR.Controls.TextBox txtQuantity3;

        protected global::PRINENOR.Controls.TextBox txtPrice3;

        protected global::PRINENOR.Controls.TextBox txtPriceEditor;

        protected global::PRINENOR.Controls.TextBox txtQuantityEditor;

        protected global::PRINENOR.Controls.TextBox txtPassword;
    }
}
