namespace PRINENOR.Modules.ObneVel.sms
{
    public partial class sms_telbookcontactcategory_editlist
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Repeater myRepeater;
    }
}
