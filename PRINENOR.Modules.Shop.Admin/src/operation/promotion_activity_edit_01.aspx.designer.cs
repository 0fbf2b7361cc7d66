namespace PRINENOR.Modules.Shop.Admin.operation
{
    public partial class promotion_activity_edit_01
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblActivityType;
        protected global::PRINENOR.Controls.TextBox txtActivityName;
        protected global::PRINENOR.Controls.TextBox txtOrderAmount;
        protected global::PRINENOR.Controls.TextBox txtDiscountRate;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button1;
        protected global::PRINENOR.Controls.TextBox txtActivityDesc;
        protected global::PRINENOR.Controls.TextBox txtActivityBeginDate;
        protected global::PRINENOR.Controls.TextBox txtActivityEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trStatus;
        protected global::System.Web.UI.WebControls.RadioButtonList rblActivityStatus;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::System.Web.UI.WebControls.HiddenField hfActivityType;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
