namespace PRINENOR.Modules.ObneVel.giftshop
{
    public partial class gift_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::PRINENOR.Controls.TextBox txtItemName;

        protected global::System.Web.UI.WebControls.HiddenField txtItemName_hiddenValue;

        protected global::PRINENOR.Controls.TextBox txtItemStockCount;

        protected global::PRINENOR.Controls.TextBox txtCostPoints;

        protected global::PRINENOR.Controls.TextBox txtStockCount;

        protected global::System.Web.UI.WebControls.RadioButtonList rblIsReleased;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::System.Web.UI.WebControls.HiddenField hfShopCode;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;

        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}
