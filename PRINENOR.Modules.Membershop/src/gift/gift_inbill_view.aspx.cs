/*
 * Shows an inbound bill, and also answers AJAX calls selected by the act query value. With
 * act=print it records a print for the billNo posted in the form and replies through ResponseOk or
 * ResponseError; any non-empty act returns before the view code runs. Without act it loads the
 * bill named by the filtered billNo query value, pads its items to Item_Count_PerBill with blank
 * rows and binds them to rpMain, as the print page does but without recording a print.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.Modules.Membershop.Core.Models.Gift;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_inbill_view : BasePage_Edit
    {
        InBill bill = new InBill();
        protected InBillInfo billInfo ;
                
        protected void Page_Load(object sender, EventArgs e)
        {
            #region AJAX处理
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool result = false;//定义处理结果
                string errorInfo = null;
                switch (act)
                {
                    case "print":
                        {
                            try
                            {
                                // This bill number comes from the posted form, not the query
                                // string; UpdatePrintInfo's return value decides the reply, and an
                                // exception is turned into a failed result.
                                string printBillNo = Request.Form["billNo"];
                                result = bill.UpdatePrintInfo(printBillNo, DateTime.Now, base.EmployeeName);
                            }
                            catch (Exception)
                            {
                                result = false;
                            }
                        }
                        break;

                    default: break;
                }

                if (result)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                    return;
                }
            }
            #endregion

            string billNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["billNo"]);
            if (string.IsNullOrEmpty(billNo))
            {
                Response.Write("参数[billNo]的值无效！");
                Response.End();
            }

            billInfo = bill.GetEntity(billNo, true);
            // When no bill is found nothing is bound and, unlike the print pages, no message is
            // written.
            if (billInfo != null && billInfo.RID > 0)
            {
                #region 补足单据项
                List<BillItemInfo> items = billInfo.Items;
                if (items.Count < this.SystemConfig.BizConfigInfo.Item_Count_PerBill)
                {
                    // The shortfall is added as empty rows: five items against a configured ten
                    // adds five.
                    int count = this.SystemConfig.BizConfigInfo.Item_Count_PerBill - items.Count;
                    for (int i = 0; i < count; i++)
                    {
                        items.Add(new BillItemInfo());
                    }
                }
                #endregion

                this.rpMain.DataSource = items;
                this.rpMain.DataBind();
            }
        }
    }
}
