namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class teacher_edit_uploadpic
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEditResult;

        protected global::System.Web.UI.WebControls.Literal litEditResult;

        protected global::System.Web.UI.HtmlControls.HtmlInputFile upFileObj;

        protected global::System.Web.UI.WebControls.Button Button1;

        protected global::System.Web.UI.WebControls.Label lblUploadInfo;
    }
}
