namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class salestrategy_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::System.Web.UI.WebControls.TextBox txtStrategyName;
        protected global::System.Web.UI.WebControls.DropDownList ddlBizType;
        protected global::System.Web.UI.WebControls.DropDownList ddlLimitCustomerType;
        protected global::System.Web.UI.WebControls.Repeater rpMemberLevel;
        protected global::System.Web.UI.WebControls.TextBox txtBeginDate;
        protected global::System.Web.UI.WebControls.TextBox txtEndDate;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::System.Web.UI.WebControls.HiddenField hfShopCode;
    }
}
