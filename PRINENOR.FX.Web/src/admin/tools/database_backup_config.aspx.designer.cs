namespace PRINENOR.FX.Web.admin.tools
{
    public partial class database_backup_config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.RadioButtonList rblBackupFolderType;

        protected global::System.Web.UI.WebControls.TextBox txtBackupFolder;
    }
}
