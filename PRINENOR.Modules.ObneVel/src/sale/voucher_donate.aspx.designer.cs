namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class voucher_donate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::System.Web.UI.WebControls.DropDownList ddlDonateType;

        protected global::PRINENOR.Controls.TextBox txtBizNo;

        protected global::System.Web.UI.WebControls.CheckBox ckbIsFreeCustomer;

        protected global::PRINENOR.Controls.TextBox txtVoucherNo;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;

        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}
