/*
 * Records a free point donation to a member through a command request. When the query string
 * carries act=add, Add builds the donation record from the posted member fields, points and
 * remark, stamps the operator and shop from the base page, and passes it to PointDonate.Add, which
 * returns the new bill number. Page_Load then writes "ok|" plus that number, or passes the error
 * text to ResponseError. A request without act is a normal page view and only runs the first-load
 * setup.
 */
using System;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.Sale;

namespace PRINENOR.Modules.ObneVel.sale
{
    public class point_donate : PRINENOR.Modules.ObneVel.WebBase.BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected PRINENOR.Controls.TextBox txtDonatePoints;
        protected PRINENOR.Controls.TextBox txtRemark;
        protected System.Web.UI.WebControls.CheckBox ckbNotify;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        public PointDonateInfo donateInfo = new PointDonateInfo();
        private PointDonate donate = new PointDonate();

        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act makes the request a command: Page_Load answers it and returns, so
            // the normal load below never runs for it.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool isSuccess = false; string bizNo = null; string errorInfo = null;
                switch (act)
                {
                    case "add":
                        isSuccess = Add(out bizNo, out errorInfo);
                        break;
                }
                if (isSuccess)
                {
                    // The reply is a status, a pipe, then the bill number, e.g. ok|<bizNo>, and
                    // the response ends here.
                    Response.Write("ok|" + bizNo);
                    Response.End();
                    return;
                }
                else
                {
                    // For an unrecognised act, Add never ran and errorInfo is still null, so a
                    // message naming the act is supplied instead.
                    if (act != "add") { errorInfo = "未知的参数值：act=" + act; }
                    ResponseError(errorInfo);
                }
                return;
            }

            if (!this.Page.IsPostBack)
            {
                LoadDonateTypeItems();
            }
        }

        public void LoadDonateTypeItems()
        {
        }
        /// <summary>
        /// Returns false with a user-facing message at the first failed step; bizNo only carries a
        /// value when it returns true.
        /// </summary>
        private bool Add(out string bizNo, out string errorInfo)
        {
            bizNo = string.Empty;
            errorInfo = string.Empty;
            donate = new PointDonate();

            try
            {
                // Donations from this page are always of the free type and link to no other
                // business bill, so Donate_BizNo stays empty.
                donateInfo.Donate_Type = PointDonateType.FreeDonate.ToString("d");
                donateInfo.Donate_BizNo = string.Empty;

                donateInfo.MemberID = Request.Form["hfMemberID"];
                donateInfo.CardNo = Request.Form["hfCardNo"];
                donateInfo.MobileNo = Request.Form["hfMobileNo"];
                donateInfo.Name = Request.Form["hfMemberName"];
                // A missing or non-integer value such as 12.5 or abc makes int.Parse throw, and
                // the inner catch returns its own message before the outer catch is reached.
                try { donateInfo.Donate_Points = int.Parse(Request.Form["txtDonatePoints"]); }
                catch { errorInfo = "”赠送积分“值无效！"; return false; }
                donateInfo.Bill_Status = Core.Enums.BillStatus.Normal.ToString("d");
                donateInfo.Bill_Type = Core.Enums.BillType.NormalBill.ToString("d");
                donateInfo.BCX_BizNo = "";
                donateInfo.CX_BizNo = "";
                // The remark is HTML-encoded before it is stored.
                donateInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);

                donateInfo.Operate_Date = DateTime.Now;
                donateInfo.Operator_Code = base.EmployeeID;
                donateInfo.Operator_Name = base.EmployeeName;
                donateInfo.Shop_Code = base.ShopCode;
                donateInfo.Shop_Name = base.ShopName;

                if (string.IsNullOrEmpty(donateInfo.Donate_Type)) { errorInfo = "01|[赠送类型]该项不能为空!"; return false; }
                // Zero passes; only negative amounts are refused.
                if (donateInfo.Donate_Points < 0) { errorInfo = "赠送积分不能为小于0的数！"; return false; }
            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }
            try
            {
                string execErrorInfo = null;
                // bizNo comes straight from the business layer; on failure the layer's own message
                // becomes errorInfo.
                bool isSuccess = donate.Add(donateInfo, this.SystemConfig, out bizNo, out execErrorInfo);
                if (isSuccess)
                {
                    return true;
                }
                else
                {
                    errorInfo = execErrorInfo;
                    return false;
                }
            }
            catch (Exception exp)
            {
                errorInfo = "执行添加时发生异常：" + exp.Message;
                return false;
            }
        }
    }
}
