namespace PRINENOR.Modules.Membershop.memberservice
{
    public partial class serviceexpire_notify_bycall
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.LinkButton lbnExportToExcel;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.DropDownList ddlSearchField;

        protected global::System.Web.UI.WebControls.TextBox txtKeyWords;

        protected global::System.Web.UI.WebControls.DropDownList ddlServiceExpireDate;

        protected global::PRINENOR.Controls.TextBox txtServiceExpireBeginDate;

        protected global::PRINENOR.Controls.TextBox txtServiceExpireEndDate;

        protected global::System.Web.UI.WebControls.DropDownList ddlRenewIntention;

        protected global::System.Web.UI.WebControls.DropDownList ddlNotifyTimesOperator;

        protected global::PRINENOR.Controls.TextBox txtNotifyTimes;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Repeater rpMain;

        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;

        protected global::System.Web.UI.WebControls.RadioButtonList rblRenewIntention;
    }
}
