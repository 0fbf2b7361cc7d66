namespace PRINENOR.Modules.ObneVel.goods
{
    public partial class chargeitem_donate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::System.Web.UI.WebControls.DropDownList ddlDonateType;

        protected global::PRINENOR.Controls.TextBox txtBizNo;

        protected global::PRINENOR.Controls.TextBox txtItemName;

        protected global::System.Web.UI.WebControls.HiddenField txtItemName_hiddenValue;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;

        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}
