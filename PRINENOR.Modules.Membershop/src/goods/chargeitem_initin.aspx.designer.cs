namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_initin
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblBillNo;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::PRINENOR.Controls.TextBox txtItemName;

        protected global::System.Web.UI.WebControls.HiddenField hfUnit;

        protected global::System.Web.UI.WebControls.HiddenField hfItemType;

        protected global::System.Web.UI.WebControls.HiddenField hfItemCategory;

        protected global::PRINENOR.Controls.TextBox txtPrice;

        protected global::PRINENOR.Controls.TextBox txtQuantity;

        protected global::PRINENOR.Controls.TextBox txtAmount;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divActBar;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        protected global::System.Web.UI.WebControls.Label lblNote;

        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        protected global::System.Web.UI.WebControls.DropDownList ddlSpecs;

        protected global::PRINENOR.Controls.TextBox txtQuantity2;

        protected global::PRINENOR.Controls.TextBox txtPrice2;

        protected global::PRINENOR.Controls.TextBox txtPriceEditor;

        protected global::PRINENOR.Controls.TextBox txtQuantityEditor;
    }
}
