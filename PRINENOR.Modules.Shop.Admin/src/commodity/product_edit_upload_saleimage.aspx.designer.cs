namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class product_edit_upload_saleimage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputFile upFileObj;

        protected global::System.Web.UI.WebControls.Label lblUploadInfo;

        protected global::System.Web.UI.WebControls.Button btnUpload;
    }
}
