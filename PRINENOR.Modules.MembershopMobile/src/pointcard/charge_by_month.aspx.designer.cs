namespace PRINENOR.Modules.MembershopMobile.pointcard
{
    public partial class charge_by_month
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlPointCards;
        protected global::System.Web.UI.WebControls.Label lblPointCardPrice;
        protected global::System.Web.UI.WebControls.Label lblPointCardType;
        protected global::System.Web.UI.WebControls.Label lblPointCardEnableRule;
        protected global::System.Web.UI.WebControls.Label lblTotalAmount;
        protected global::System.Web.UI.WebControls.DropDownList ddlPayTypes;
        protected global::PRINENOR.Controls.TextBox txtRemark;
        protected global::System.Web.UI.WebControls.HiddenField hfMemberID;
    }
}
