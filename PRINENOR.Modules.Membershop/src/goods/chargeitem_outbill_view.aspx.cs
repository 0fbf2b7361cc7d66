/*
 * Displays an outbound bill and passes each item's device IDs to browser script. When act=print is
 * present, the request is handled as AJAX: it saves the print time and employee for the posted
 * bill number and replies ok or error. Otherwise the bill named by billNo is loaded and its items
 * are padded with blank rows to the per-bill count. The items are bound to the repeater, and a
 * billItems array is registered as a startup script.
 */
using System;
using System.Web.UI.HtmlControls;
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
    /// 查看出库单界面。
    /// </summary>
    public class chargeitem_outbill_view : BasePage_Edit
    {
        /// <summary>
        /// 出库单业务逻辑对像
        /// </summary>
        private OutBill bill = new OutBill();
        /// <summary>
        /// 要显示的出库的礼品信息
        /// </summary>
        protected OutBillInfo billInfo = null;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected HtmlGenericControl divActBar;

        protected void Page_Load(object sender, EventArgs e)
        {
            #region AJAX请求处理部分
            String act = Request.QueryString["act"];
            if (!String.IsNullOrEmpty(act))
            {
                bool succeeded = false;
                String errorInfo = null;
                // act is not lower-cased, so only "print" in lower case is handled; anything else
                // goes to ResponseError.
                switch (act)
                {
                    case "print"://将出库单打印信息保存到数据库
                        try
                        {
                            // The print action takes billNo from the posted form. A thrown
                            // exception is treated the same as an update that returned false.
                            String printBillNo = Request.Form["billNo"];
                            succeeded = bill.UpdatePrintInfo(printBillNo, DateTime.Now, EmployeeName);
                        }
                        catch (Exception) { succeeded = false; }
                        break;
                }
                if (succeeded)
                {
                    ResponseOk();
                }
                else
                {
                    if (String.IsNullOrEmpty(act)) errorInfo = "未知的参数值：act=" + act;
                    ResponseError(errorInfo);
                }
                return;
            }
            #endregion
            String billNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["billNo"]);
            if (String.IsNullOrEmpty(billNo))
            {
                Response.Write("参数[billNo]的值无效！");
                Response.End();
            }
            //加载礼品信息
            billInfo = bill.GetEntity(billNo, true);
            // The view is built only for a found bill with an RID above 0; otherwise no rows and
            // no script are produced.
            if (billInfo != null && billInfo.RID > 0)
            {
                List<BillItemInfo> items = billInfo.Items;
                // Blank rows fill the list up to Item_Count_PerBill: 2 items with a count of 6
                // gain 4 empty entries, appended to billInfo.Items itself.
                if (items.Count < this.SystemConfig.BizConfigInfo.Item_Count_PerBill)
                {
                    for (int i = SystemConfig.BizConfigInfo.Item_Count_PerBill - items.Count, j = 0; j < i; j++)
                    {
                        items.Add(new BillItemInfo());
                    }
                }
                rpMain.DataSource = items;
                rpMain.DataBind();

                List<String> ary = new List<String>();
                // This loop runs over the same padded list, so the blank entries are included too.
                foreach (BillItemInfo item in billInfo.Items)
                {

                    List<BillItemDeviceIDInfo> deviceids = item.DeviceIDs;
                    String itemid = item.RID.ToString();
                    String count = deviceids.Count.ToString();
                    String deviceid = "";
                    foreach (BillItemDeviceIDInfo deviceidinfo in deviceids)
                    {
                        deviceid = deviceid + "," + deviceidinfo.DeviceID;
                    }

                    // Building the list with a comma before each ID leaves one leading comma,
                    // which is removed: ",X,Y" becomes "X,Y".
                    if (deviceid.StartsWith(","))
                    {
                        deviceid = deviceid.Remove(0, 1);
                    }
                    // Numbers go in unquoted, and the device ID string is escaped for a JavaScript
                    // literal, for example {"ItemID":7, "ItemCount":1, "DeviceIDs": "X"}.
                    String jsoneMenu = "{\"ItemID\":" + itemid + ", \"ItemCount\":" + count + ", \"DeviceIDs\": \"" + System.Web.HttpUtility.JavaScriptStringEncode(deviceid) + "\"}";
                    ary.Add(jsoneMenu);
                }

                String script = "var billItems=[" + String.Join(",", ary.ToArray()) + "];"; ;
                // A fresh Guid key means this script never replaces another registered startup
                // script. true asks ASP.NET to add the script tags.
                Page.ClientScript.RegisterStartupScript(
                    this.GetType(),
                   Guid.NewGuid().ToString(),
                    script, true);
            }
        }
    }
}
