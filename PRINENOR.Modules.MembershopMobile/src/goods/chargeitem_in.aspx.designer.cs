namespace PRINENOR.Modules.MembershopMobile.goods
{
    public partial class chargeitem_in
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rpCategories;
        protected System.Web.UI.WebControls.DropDownList ddlInClass;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hfTradingObjectType;
        protected System.Web.UI.WebControls.Label lblInitText;
        protected System.Web.UI.WebControls.DropDownList ddlTradingObject;
        protected PRINENOR.Controls.TextBox txtTradingObject;
        protected System.Web.UI.WebControls.HiddenField txtTradingObject_hiddenValue;
        protected PRINENOR.Controls.TextBox txtRemark;
        protected PRINENOR.Controls.TextBox txtQuantity2;
        protected PRINENOR.Controls.TextBox txtPrice2;
        protected System.Web.UI.WebControls.DropDownList ddlSpecs;
        protected PRINENOR.Controls.TextBox txtQuantity3;
        protected PRINENOR.Controls.TextBox txtPrice3;
        protected PRINENOR.Controls.TextBox txtPriceEditor;
        protected PRINENOR.Controls.TextBox txtQuantityEditor;
    }
}
