/*
 * Receives the header of a member consumption as a form post, checks the interface key, builds an
 * MCMasterInfo and stores it through MCMaster.Add. It replies with plain text "ok", or "error:"
 * and a message. The business number comes from the query string, while the member, operator and
 * amount fields come from the form. The items and payments for the same business number are posted
 * to their own pages, so ConsumeItems and Payments stay empty here.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary;
using PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Business;
using PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Model;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume
{
    public partial class post_consume_master : BasePage
    {
        protected HtmlForm form1;
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.AddHeader("Access-Control-Allow-Origin", "*");

            string interfaceKey = Request.QueryString["interfacekey"];
            string errorMsg = null;
            bool bResult = false;
            try
            {
                bResult = InterfaceUtils.InterfacePasswordCheck(interfaceKey, out errorMsg);
            }
            catch (System.Exception ex)
            {
                Response.Write("校验密码失败：" + ex.Message);
                // Response.End ends the request by raising ThreadAbortException, so no record is
                // built after a failed check.
                Response.End();
            }
            if (!bResult)
            {
                this.Response.Write(errorMsg);
                this.Response.End();
            }

            MCMasterInfo masterInfo = new MCMasterInfo();
            masterInfo.Shop_Code = this.Request.Form["hfShopCode"];
            masterInfo.Operator_Code = this.Request.Form["hfEmployeeID"];
            masterInfo.Operator_Name = Request.Form["hfEmployeeName"];

            // The operate date is the server clock at the moment of posting, not a value sent by
            // the caller.
            masterInfo.Operate_Date = DateTime.Now;

            masterInfo.BizNo = this.Request.QueryString["bizno"];
            masterInfo.Name = this.Request.Form["hfMemberName"];


            masterInfo.MemberID = this.Request.Form["hfMemberID"];
            masterInfo.CardNo = this.Request.Form["hfCardNo"];
            masterInfo.MobileNo = this.Request.Form["hfMobileNo"];

            // Each decimal.Parse throws on a missing or non-numeric field, ending the request
            // before Add runs. With hfTotalAmount 100 and hfChargeAmount 80, Discounts becomes 20,
            // while PayAmount is taken separately from txtRealChargeAmount.
            masterInfo.Costs = decimal.Parse(this.Request.Form["hfTotalAmount"]);
            masterInfo.Charges = decimal.Parse(this.Request.Form["hfChargeAmount"]);
            masterInfo.Discounts = masterInfo.Costs - masterInfo.Charges;
            masterInfo.PayAmount = decimal.Parse(this.Request.Form["txtRealChargeAmount"]);
            // Only the remark passes through HtmlEncode; the other text fields are stored as
            // posted.
            masterInfo.Remark = PRINENOR.Utils.StringHelper.HtmlEncode(this.Request.Form["txtRemark"]);

            masterInfo.DataFrom = "2";
            try
            {
                MCMaster masterBll = new MCMaster();
                bResult = masterBll.Add(masterInfo, out errorMsg);
                if (!bResult)
                {
                    throw new Exception("添加失败！");
                }
            }
            catch (Exception ex)
            {
                Response.Write("error:" + ex.Message);
                Response.End();
            }
            Response.Write("ok");
            Response.End();
        }
    }
}
