namespace PRINENOR.Modules.Membershop.basic
{
    public partial class shippingway_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::PRINENOR.Controls.TextBox txtWayName;

        protected global::System.Web.UI.WebControls.DropDownList ddlExpressCompanies;

        protected global::System.Web.UI.WebControls.DropDownList ddlShippingFeeTemplates;

        protected global::PRINENOR.Controls.TextBox txtWayRemark;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
