namespace WebuploaderSample1.image_upload
{
    public partial class fieupload
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
