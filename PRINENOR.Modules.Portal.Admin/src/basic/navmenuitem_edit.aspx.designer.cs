namespace PRINENOR.Modules.Portal.Admin.basic
{
    public partial class navmenuitem_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::System.Web.UI.WebControls.DropDownList ddlSiteType;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;

        protected global::System.Web.UI.WebControls.DropDownList ddlItemType;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;

        protected global::PRINENOR.Controls.TextBox txtMenuItemName;

        protected global::PRINENOR.Controls.TextBox txtMenuItemLink;

        protected global::PRINENOR.Controls.TextBox txtMenuItemIcon;

        protected global::System.Web.UI.WebControls.DropDownList ddlOpenType;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
