namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class friendlinkitem_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategories;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::PRINENOR.Controls.TextBox txtLinkItemName;
        protected global::PRINENOR.Controls.TextBox txtLinkItemURL;
        protected global::PRINENOR.Controls.TextBox txtLinkItemImage;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
