namespace PRINENOR.Modules.Membershop.consume
{
    public partial class charge_by_item
    {
        protected global::System.Web.UI.WebControls.CheckBox ckbPrintBill;

        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;

        protected global::System.Web.UI.WebControls.DropDownList ddlPayTypes;

        protected global::System.Web.UI.WebControls.HiddenField hfDefaultPayTypeCodeForMember;

        protected global::System.Web.UI.WebControls.HiddenField hfDefaultPayTypeCodeForFreeCustomer;

        protected global::System.Web.UI.WebControls.HiddenField hfPointXSEqualMoney;

        protected global::System.Web.UI.WebControls.HiddenField hfVerifyPassword;

        protected global::System.Web.UI.WebControls.HiddenField hfSystemApplyMode;

        protected global::System.Web.UI.WebControls.HiddenField hfChargeItemInputMode;
    }
}
