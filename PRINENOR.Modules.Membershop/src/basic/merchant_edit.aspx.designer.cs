namespace PRINENOR.Modules.Membershop.basic
{
    public partial class merchant_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::PRINENOR.Controls.TextBox txtMerchantCode;

        protected global::PRINENOR.Controls.TextBox txtMerchantName;

        protected global::PRINENOR.Controls.TextBox txtInputCode;

        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;

        protected global::PRINENOR.Controls.TextBox txtMerchantAddress;

        protected global::PRINENOR.Controls.TextBox txtMerchantManager;

        protected global::PRINENOR.Controls.TextBox txtMerchantPhone;

        protected global::PRINENOR.Controls.TextBox txtBusinessHours;

        protected global::PRINENOR.Controls.TextBox txtShopPhoto;

        protected global::PRINENOR.Controls.TextBox txtAPIKey;

        protected global::System.Web.UI.WebControls.CheckBox ckbPrivRead;

        protected global::System.Web.UI.WebControls.CheckBox ckbPrivWrite;

        protected global::System.Web.UI.WebControls.RadioButtonList rblAPIStatus;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
