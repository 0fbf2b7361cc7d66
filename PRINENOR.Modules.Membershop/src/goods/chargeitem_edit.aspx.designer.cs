namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow Tr2;

        protected global::System.Web.UI.WebControls.RadioButtonList rbnItemType;

        protected global::PRINENOR.Controls.TextBox txtItemCode;

        protected global::PRINENOR.Controls.TextBox txtItemName;

        protected global::PRINENOR.Controls.TextBox txtInputCode;

        protected global::PRINENOR.Controls.TextBox txtItemImage;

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

        protected global::System.Web.UI.WebControls.DropDownList ddlIsDeviceIDEnabled;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow Tr1;

        protected global::System.Web.UI.WebControls.DropDownList ddlIsSupportSaleActivity;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;

        protected global::System.Web.UI.WebControls.DropDownList ddlIsSupportAppointment;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;

        protected global::System.Web.UI.WebControls.DropDownList ddlIsReleasedToPortal;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator6;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.CheckBox ckbEnableSKU;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::System.Web.UI.WebControls.HiddenField hfShopCode;

        protected global::System.Web.UI.WebControls.HiddenField hfItemCodeCreateType;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        protected global::System.Web.UI.WebControls.Repeater rpSpecs;

        protected global::System.Web.UI.WebControls.DropDownList ddlProductTypes;
    }
}
