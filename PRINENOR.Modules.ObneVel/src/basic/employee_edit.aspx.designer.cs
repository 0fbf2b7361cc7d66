namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class employee_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected global::System.Web.UI.WebControls.Literal litEditResult;
        protected global::System.Web.UI.WebControls.DropDownList ddlShops;
        protected global::PRINENOR.Controls.TextBox txtEmployeeName;
        protected global::PRINENOR.Controls.TextBox txtInputCode;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
