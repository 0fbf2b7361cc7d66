namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stock_import
    {
        protected global::System.Web.UI.WebControls.FileUpload fuFile;

        protected global::System.Web.UI.WebControls.Button btnCheckData;

        protected global::System.Web.UI.WebControls.Button btnSubmit;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow tr_note;

        protected global::System.Web.UI.WebControls.Label lblNote;
    }
}
