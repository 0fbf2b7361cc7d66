namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class ad_edit_uploadpic
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile upFileObj;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.Label lblUploadInfo;
    }
}
