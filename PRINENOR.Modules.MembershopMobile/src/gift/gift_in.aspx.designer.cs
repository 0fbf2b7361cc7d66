namespace PRINENOR.Modules.MembershopMobile.gift
{
    public partial class gift_in
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater rpCategories;

        protected global::System.Web.UI.WebControls.DropDownList ddlInClass;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfTradingObjectType;

        protected global::System.Web.UI.WebControls.Label lblInitText;

        protected global::System.Web.UI.WebControls.DropDownList ddlTradingObject;

        protected global::PRINENOR.Controls.TextBox txtTradingObject;

        protected global::System.Web.UI.WebControls.HiddenField txtTradingObject_hiddenValue;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::PRINENOR.Controls.TextBox txtQuantity2;

        protected global::PRINENOR.Controls.TextBox txtPrice2;

        protected global::PRINENOR.Controls.TextBox txtPriceEditor;

        protected global::PRINENOR.Controls.TextBox txtQuantityEditor;
    }
}
