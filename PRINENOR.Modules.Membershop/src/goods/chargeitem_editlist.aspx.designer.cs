namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_editlist
    {
        /// <summary>
        /// Form1 控件。
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        /// <summary>
        /// ScriptManager1 控件。
        /// </summary>
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        /// <summary>
        /// lbnExportToExcel 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.LinkButton lbnExportToExcel;

        /// <summary>
        /// UpdatePanel1 控件。
        /// </summary>
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        /// <summary>
        /// ddlItemType 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlItemType;

        /// <summary>
        /// ddlCategory 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;

        /// <summary>
        /// ddlChargeItemStatus 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlChargeItemStatus;

        /// <summary>
        /// ddlIsSupportAppointment 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlIsSupportAppointment;

        /// <summary>
        /// ddlSearchField 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchField;

        /// <summary>
        /// txtKeyWords 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtKeyWords;

        /// <summary>
        /// btnSearch 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnSearch;

        /// <summary>
        /// rpMain 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.Repeater rpMain;

        /// <summary>
        /// hfCurrPage 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;

        /// <summary>
        /// hfShopCode 控件。
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hfShopCode;
    }
}
