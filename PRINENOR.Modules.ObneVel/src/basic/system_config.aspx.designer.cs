namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class system_config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox txtCompanyName;

        protected global::PRINENOR.Controls.TextBox txtCompanyPhone;

        protected global::PRINENOR.Controls.TextBox txtCompanyAddress;

        protected global::PRINENOR.Controls.TextBox txtPointXSConsumeDonate;

        protected global::PRINENOR.Controls.TextBox txtPointXSEqualMoney;

        protected global::System.Web.UI.WebControls.DropDownList ddlChargeItem_Apply_StockManage;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow Tr1;

        protected global::System.Web.UI.WebControls.DropDownList ddlGift_Apply_StockManage;

        protected global::System.Web.UI.WebControls.DropDownList ddlPrintWalletChargeBill;

        protected global::System.Web.UI.WebControls.DropDownList ddlPrintConsumeChargeBill;

        protected global::System.Web.UI.WebControls.DropDownList ddlNotifyMemberWhenCharged;

        protected global::System.Web.UI.WebControls.DropDownList ddlNotifyMemberWhenWithdrawed;

        protected global::System.Web.UI.WebControls.DropDownList ddlNotifyMemberWhenConsumed;

        protected global::PRINENOR.Controls.TextBox txtBillCustomInfo;

        protected global::System.Web.UI.WebControls.DropDownList ddlMyCenterEnabled;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
