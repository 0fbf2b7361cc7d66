/*
 * Prints an outbound bill: the SecurityHelper-filtered billNo query value selects the bill through
 * OutBill.GetEntity, with its items. Items are topped up with empty BillItemInfo rows to
 * Item_Count_PerBill and bound to rpMain, and then UpdatePrintInfo logs the print with the current
 * time and employee name. A bill that is missing or has RID 0, or an empty billNo, produces a
 * message and Response.End.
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
    public partial class gift_outbill_print : BasePage_Edit
    {
        OutBill bill = new OutBill();
        protected OutBillInfo billInfo ;
                
        protected void Page_Load(object sender, EventArgs e)
        {
            string billNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["billNo"]);
            if (string.IsNullOrEmpty(billNo))
            {
                Response.Write("参数[billNo]的值无效！");
                Response.End();
            }

            billInfo = bill.GetEntity(billNo, true);
            // RID must be positive; a returned object with RID 0 counts as not found.
            if (billInfo != null && billInfo.RID > 0)
            {
                #region 补足单据项
                List<BillItemInfo> items = billInfo.Items;
                if (items.Count < this.SystemConfig.BizConfigInfo.Item_Count_PerBill)
                {
                    int count = this.SystemConfig.BizConfigInfo.Item_Count_PerBill - items.Count;
                    for (int i = 0; i < count; i++)
                    {
                        items.Add(new BillItemInfo());
                    }
                }
                #endregion

                this.rpMain.DataSource = items;
                this.rpMain.DataBind();

                #region 打印次数
                // Print logging runs after binding, and any exception from it is ignored, so a
                // logging failure does not block the printout.
                try
                {
                    bill.UpdatePrintInfo(billNo, DateTime.Now, base.EmployeeName);
                }
                catch
                {
                }
                #endregion
            }
            else
            {
                Response.Write("该单据不存在或已删除！");
                Response.End();
            }
        }
    }
}
