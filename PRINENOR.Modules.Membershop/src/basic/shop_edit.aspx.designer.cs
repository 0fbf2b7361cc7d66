namespace PRINENOR.Modules.Membershop.basic
{
    public partial class shop_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEditResult;

        protected global::System.Web.UI.WebControls.Literal litEditResult;

        protected global::PRINENOR.Controls.TextBox txtShopName;

        protected global::PRINENOR.Controls.TextBox txtShopPhone;

        protected global::PRINENOR.Controls.TextBox txtShopAddress;

        protected global::PRINENOR.Controls.TextBox txtBusinessHours;

        protected global::PRINENOR.Controls.TextBox txtShopPhoto;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
