/*
 * Shows one stored gift out-bill and records its printing. A request with act "print" updates the
 * print information of the posted bill number and answers through ResponseOk or ResponseError.
 * Otherwise the bill named by the billNo query value is loaded into billInfo, and its items,
 * padded with blank rows up to the configured rows per bill, are bound to rpMain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_outbill_view : BasePage_Edit
    {
        OutBill bill = new OutBill();
        protected OutBillInfo billInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            // act is compared exactly as given, so only the lowercase "print" is recognised.
            string act = this.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool result = false;
                string errorInfo = null;
                switch (act)
                {
                    case "print":
                        try
                        {
                            string billNo = this.Request.Form["billNo"];
                            // Stores the current time and the employee's name as the bill's print
                            // information; result reports whether the update succeeded.
                            result = bill.UpdatePrintInfo(billNo, DateTime.Now, this.EmployeeName);
                        }
                        catch (Exception ex)
                        {
                            result = false;
                        }
                        break;

                }
                if (result)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;

                    }
                    this.ResponseError(errorInfo);
                }
                return;
            }

            string id = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["billNo"]);//ID
            // An empty billNo ends the response here, so GetEntity is never called without a
            // number.
            if (string.IsNullOrEmpty(id))
            {
                Response.Write("参数[billNo]的值无效！");
                Response.End();
            }



            this.billInfo = bill.GetEntity(id, true);

            // A bill that is missing, or whose RID is not above zero, binds nothing.
            if (this.billInfo != null && this.billInfo.RID > 0)
            {
                List<BillItemInfo> itemList = this.billInfo.Items;
                // Blank rows pad the list to the configured count; for example, with 8 rows per
                // bill and 3 items, 5 empty BillItemInfo rows are added, while 8 or more items get
                // none. Because itemList is billInfo.Items itself, the blank rows also appear in
                // billInfo.
                if (itemList.Count < this.SystemConfig.BizConfigInfo.Item_Count_PerBill)
                {
                    int blankRowCount = this.SystemConfig.BizConfigInfo.Item_Count_PerBill - itemList.Count;
                    for (int i = 0; i < blankRowCount; i++)
                    {
                        itemList.Add(new BillItemInfo());
                    }
                }
                this.rpMain.DataSource = itemList;
                this.rpMain.DataBind();
            }
        }
    }
}
