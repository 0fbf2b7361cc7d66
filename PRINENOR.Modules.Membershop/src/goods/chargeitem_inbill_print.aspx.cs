/*
 * Shows an inbound goods bill for printing. The bill number comes from the query string, and the
 * bill and its items are loaded. Blank rows pad the item list to the configured count, and the
 * print time and employee are then recorded.
 */
using System;
using System.Collections.Generic;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

namespace PRINENOR.Modules.Membershop.goods
{
    /// <summary>
    /// 进货单打印页面
    /// </summary>
    public class chargeitem_inbill_print : BasePage_Edit
    {
        /// <summary>
        /// 进货单业务逻辑对象
        /// </summary>
        private InBill bill = new InBill();
        /// <summary>
        /// 要打印的礼品进货单信息
        /// </summary>
        protected InBillInfo billInfo = null;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rpMain;

        protected void Page_Load(object sender, EventArgs e)
        {
            String billNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["billNo"]);
            // A missing billNo ends the response before any lookup.
            if (String.IsNullOrEmpty(billNo))
            {
                Response.Write("参数[billNo]的值无效！");
                Response.End();
            }
            //加载礼品信息
            billInfo = bill.GetEntity(billNo, true);
            if (billInfo != null && billInfo.RID > 0)
            {
                List<BillItemInfo> items = billInfo.Items;
                // Padding gives the printout a fixed number of rows: with Item_Count_PerBill 10
                // and 3 items, 7 blank BillItemInfo entries are appended. items is billInfo.Items
                // itself, so the loaded entity changes too.
                if (items.Count < this.SystemConfig.BizConfigInfo.Item_Count_PerBill)
                {
                    for (int i = SystemConfig.BizConfigInfo.Item_Count_PerBill - items.Count, j = 0; j < i; j++)
                    {
                        items.Add(new BillItemInfo());
                    }
                }
                rpMain.DataSource = items;
                rpMain.DataBind();
                //更新打印信息
                try
                {
                    // The update runs after binding, and any failure is swallowed so the page
                    // still renders for printing.
                    bill.UpdatePrintInfo(billNo, DateTime.Now, EmployeeName);
                }
                catch { }
            }
            else
            {
                Response.Write("该单据不存在或已删除！");
                Response.End();
            }
        }
    }
}
