namespace PRINENOR.Modules.ObneVel.goods
{
    public partial class chargeitem_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected global::System.Web.UI.WebControls.Literal litEditResult;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected global::System.Web.UI.WebControls.RadioButtonList rbnItemType;
        protected global::PRINENOR.Controls.TextBox txtItemCode;
        protected global::PRINENOR.Controls.TextBox txtItemName;
        protected global::PRINENOR.Controls.TextBox txtInputCode;
        protected global::PRINENOR.Controls.TextBox txtUnit;
        protected global::System.Web.UI.WebControls.HiddenField txtUnit_hiddenValue;
        protected global::PRINENOR.Controls.TextBox txtPrice;
        protected global::PRINENOR.Controls.TextBox txtPurchasePrice;
        protected global::System.Web.UI.WebControls.DropDownList ddlCommisionType;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::PRINENOR.Controls.TextBox txtCommisionXS;
        protected global::PRINENOR.Controls.TextBox txtMemberDiscount;
        protected global::PRINENOR.Controls.TextBox txtMemberPrice;
        protected global::System.Web.UI.WebControls.DropDownList ddlStockManage;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator5;
        protected global::PRINENOR.Controls.TextBox txtMinLevelNumber;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow Tr1;
        protected global::System.Web.UI.WebControls.DropDownList ddlIsSupportSaleStrategy;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::PRINENOR.Controls.TextBox txtRemark;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::System.Web.UI.WebControls.HiddenField hfShopCode;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}
