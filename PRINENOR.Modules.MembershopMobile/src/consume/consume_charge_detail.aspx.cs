/*
 * Shows the item lines of one charge along with the sum of their Charges column. The first request
 * takes chargeID from the query string and stores it in hfCustomArgs. The list is then fetched
 * through act=PageTo callbacks, which the base page routes to LoadMainData. LoadMainData reads the
 * ID back from the customArgs request value, loads the item table and totals it, then returns the
 * rendered repeater HTML.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.FX.WebBase;
using System.Data;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Models.Consume;

namespace PRINENOR.Modules.MembershopMobile.consume
{
    public class consume_charge_detail_bak : BasePage_EditList_NoFresh_Model1
    {
        protected HtmlForm Form1;
        protected Repeater myRepeater;
        protected HiddenField hfSQLCondition;
        protected HiddenField hfCustomArgs;

        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }

        private ChargeMaster chargeBookItemObj = new ChargeMaster();

        /// <summary>
        /// Sum of the Charges column from the last LoadMainData call; it stays 0 when the table is
        /// null or empty.
        /// </summary>
        protected decimal totalCharges = 0;

        private int chargeID;

        private void Page_Load(object sender, EventArgs e)
        {
            #region 执行切换

            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool actResult = false;
                string resultStr = null;
                string extResult = string.Empty;
                switch (act)
                {
                    // Writes whatever PageTo returns and ends the request, so the
                    // ResponseOk/ResponseError step below is reached only for an unknown act.
                    case "PageTo":
                        extResult = PageTo();
                        Response.Write(extResult);
                        Response.End();
                        break;
                    default:
                        resultStr = "未知的参数值：act=" + act;
                        break;
                }
                if (actResult)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(resultStr);
                }
                return;
            }

            #endregion

            // The -1 check treats that value as the result of a missing or non-integer chargeID.
            chargeID = context.GetIntFromQueryString("chargeID");
            if (chargeID == -1)
            {
                Response.Write("参数[chargeID]的值无效！");
                Response.End();
            }


            if (!this.Page.IsPostBack)
            {
                // There is no SQL filter here; the charge is chosen by the custom argument
                // instead, and IfSearch is set so the list loads.
                SqlCondition = "";
                IfSearch = true;
                hfCustomArgs.Value = chargeID.ToString();
            }
        }


        protected override bool LoadMainData(string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // Callbacks return from Page_Load before the chargeID field is set, so the ID has
                // to come from the customArgs value that the client sends back from hfCustomArgs.
                int chargeID = int.Parse(Request["customArgs"]);
                DataTable dtbMain = chargeBookItemObj.GetChargeItemDataList(chargeID);
                if (dtbMain != null && dtbMain.Rows.Count > 0)
                {
                    // DataTable.Compute with an empty filter sums Charges over all rows. For
                    // example, item charges of 30 and 12.5 give 42.5.
                    totalCharges = Convert.ToDecimal(dtbMain.Compute("SUM(Charges)", ""));
                }

                base.BindData(dtbMain);
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }
    }
}
