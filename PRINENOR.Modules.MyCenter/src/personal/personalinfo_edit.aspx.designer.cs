namespace PRINENOR.Modules.MyCenter.personal
{
    public partial class personalinfo_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::PRINENOR.Controls.TextBox txtName;

        protected global::System.Web.UI.WebControls.DropDownList ddlSex;

        protected global::PRINENOR.Controls.TextBox txtBirthDate;

        protected global::PRINENOR.Controls.TextBox txtWeixinNo;

        protected global::PRINENOR.Controls.TextBox txtEmail;

        protected global::PRINENOR.Controls.TextBox txtPhoto;

        protected global::PRINENOR.Controls.TextBox txtAddress;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
