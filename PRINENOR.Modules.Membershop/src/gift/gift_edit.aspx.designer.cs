namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected global::System.Web.UI.WebControls.Literal litEditResult;
        protected global::System.Web.UI.WebControls.RadioButtonList rbnItemType;
        protected global::PRINENOR.Controls.TextBox txtItemCode;
        protected global::PRINENOR.Controls.TextBox txtItemName;
        protected global::PRINENOR.Controls.TextBox txtInputCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;
        protected global::PRINENOR.Controls.TextBox txtUnit;
        protected global::System.Web.UI.WebControls.HiddenField txtUnit_hiddenValue;
        protected global::PRINENOR.Controls.TextBox txtCostPoints;
        protected global::PRINENOR.Controls.TextBox txtItemImage;
        protected global::System.Web.UI.WebControls.DropDownList ddlAutoStockManage;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator5;
        protected global::PRINENOR.Controls.TextBox txtRemark;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::System.Web.UI.WebControls.HiddenField hfShopCode;
        protected global::System.Web.UI.WebControls.HiddenField hfItemCodeCreateType;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}
