/*
 * Handles the gift stock-initialization intake page in two ways, chosen by the request. A
 * non-empty "act" query value turns the request into a call with a short text reply. "add" reads
 * parallel comma-separated item fields from the posted form and builds one already-checked intake
 * bill with fixed class "01" and the shop itself as supplier. It passes that bill to InBill, which
 * may split it, and the resulting bill numbers are written back. "fininshInit" marks the shop's
 * gift stock initialization as finished. Without "act", the first load shows a new bill number and
 * locks the form once the shop's stock is already initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.gift
{
    /// <summary>
    /// 库存初始化入库
    /// </summary>
    public partial class gift_initin : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Any non-empty act takes the action branch, which always returns before normal page
            // handling below.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool success = false;
                List<string> billNoList = null;
                string billNoListFormat = null;
                string result = null;
                switch (act)
                {
                    case "add":
                        // On failure, break falls through to the shared error reply below, with
                        // result holding Add's message.
                        success =Add(out billNoList, out result);
                        if (!success)
                        {
                            break;
                        }

                        //礼品入库成功后，弹窗显示入库单号
                        billNoListFormat = string.Join(",", billNoList.ToArray());
                        // A successful add writes its own reply instead of ResponseOk so the
                        // client gets the bill numbers, e.g. two split bills B1 and B2 give
                        // "ok|B1,B2"; Response.End stops further page output.
                        Response.Write("ok|" + billNoListFormat);
                        Response.End();
                        return;

                    // This case label must match the client's act value exactly, spelling
                    // included.
                    case "fininshInit":
                        success = FinishInit(out result);
                        break;
                }

                if (success)
                {
                    this.ResponseOk();
                }
                else
                {
                    // Only an unrecognized act arrives here with result still null, so it gets a
                    // message naming the value; a known act that failed keeps its own message.
                    if (act != "add" && act != "fininshInit")
                    {
                        result = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(result);
                }

                return;
            }

            // Setup runs only on the first request, so a postback does not regenerate the
            // displayed bill number.
            if (!Page.IsPostBack)
            {
                //初始化单据号
                PRINENOR.Modules.Membershop.Core.Business.Gift.BillNoHelper BillNoHelper = new Core.Business.Gift.BillNoHelper();
                string newBillNo = BillNoHelper.GetNewBillNo(this.ShopCode, "1", this.SystemConfig);
                this.lblBillNo.Text = newBillNo;

                //礼品库存已初始化完成时，禁止继续初始化入库
                bool isInit = false;
                Core.Business.Gift.Stock stockBiz = new Core.Business.Gift.Stock();
                // isInit comes back through the out parameter; when true, the action bar is
                // hidden, item entry is disabled and a red note explains why.
                stockBiz.CheckStockInitStatus(this.ShopCode, out isInit);
                if (isInit)
                {
                    divActBar.Visible = false;
                    this.txtItemName.Enabled = false;
                    this.lblNote.Text = "礼品库存初始化已完成";
                    this.lblNote.ForeColor = System.Drawing.Color.Red;
                }
            }
        }

        /// <summary>
        /// 礼品入库处理
        /// </summary>
        private bool Add(out List<string> billNoList, out string errorInfo)
        {
            // Out parameters must be set on every path; billNoList stays null on every failure
            // return and is filled only by Add_AutoSplitBill.
            billNoList = null;

            errorInfo = string.Empty;
            //先暂存到Model变量
            PRINENOR.Modules.Membershop.Core.Models.Gift.InBillInfo Model_bill = new Core.Models.Gift.InBillInfo();

            List<Core.Models.Gift.BillItemInfo> Model_InBillItemsInfo = null;
            Core.Models.Gift.BillItemInfo Model_InBillItemInfo = null;
            try
            {
                //库存初始化入库信息
                string InClassCode = "01"; //礼品库存初始化入库
                // Class, class name, supplier and supplier type are fixed for initialization
                // intake rather than read from the form, so the supplier is always the shop itself
                // with an empty code.
                string InClassCode_hiddenValue = "初始入库";
                string Supplier_Name = "本店"; //礼品供货对象
                string Supplier_Code = "";

                // The remark is HTML-encoded before it is stored on the bill.
                string Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                //往来单位类型
                string Supplier_Type = Convert.ToInt32(Core.Enums.StockManage.Product.TradingObjectType.Self).ToString("d");


                //入库项目信息
                //no row listed: none of its fields is posted
                string ItemNames = Request.Form["hfItemName"] ?? string.Empty;
                string ItemCodes = Request.Form["hfItemCode"] ?? string.Empty;
                string ItemUnits = Request.Form["hfUnit"] ?? string.Empty;
                string ItemPrices = Request.Form["txtPrice"] ?? string.Empty;
                string ItemQuantities = Request.Form["txtQuantity"] ?? string.Empty;
                string ItemAmounts = Request.Form["hfAmount"] ?? string.Empty;
                string AmountTotals = Request.Form["hfTotalAmount"]; //总计金额

                // Only the name list drops empty entries, and its length sets the row count; the
                // other arrays are read at the same index, e.g. names "A,B" with prices "2,3" give
                // row 0 price 2 and row 1 price 3. An index past a shorter list throws and is
                // reported by the catch below.
                string[] ItemNameList = ItemNames.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] ItemCodeList = ItemCodes.Split(',');
                string[] ItemUnitList = ItemUnits.Split(',');
                string[] ItemPriceList = ItemPrices.Split(',');
                string[] ItemQuantityList = ItemQuantities.Split(',');
                string[] ItemAmountList = ItemAmounts.Split(',');

                Model_InBillItemsInfo = new List<Core.Models.Gift.BillItemInfo>();

                Model_InBillItemInfo = null;
                // A missing or non-numeric posted total throws and fails the whole add, but the
                // bill amount uses the server-side sum decAmount, not this value.
                decimal decAmountTotal = decimal.Parse(AmountTotals);
                decimal decAmount = 0;
                for (int i = 0; i < ItemNameList.Length; i++)
                {
                    string ItemName = ItemNameList[i];
                    string ItemCode = ItemCodeList[i];
                    string ItemUnit = ItemUnitList[i];
                    string ItemPrice = ItemPriceList[i];
                    string ItemQuantity = ItemQuantityList[i];
                    string ItemAmount = ItemAmountList[i];

                    Model_InBillItemInfo = new Core.Models.Gift.BillItemInfo();
                    Model_InBillItemInfo.Item_Name = ItemName;
                    Model_InBillItemInfo.Item_Code = ItemCode;
                    try
                    {
                        // The pinyin input code is best effort: any failure leaves Input_Code
                        // unset and the row is still added.
                        Model_InBillItemInfo.Input_Code = PRINENOR.Utils.CodeChangeHelper.GetPinYinCodeUpper(ItemName);
                    }
                    catch
                    {
                    }
                    Model_InBillItemInfo.Unit = ItemUnit;
                    Model_InBillItemInfo.Price = decimal.Parse(ItemPrice);
                    Model_InBillItemInfo.Quantity = decimal.Parse(ItemQuantity);
                    // The amount is recomputed as price times quantity and the posted hfAmount is
                    // not used, e.g. price 2.5 and quantity 4 give 10.
                    Model_InBillItemInfo.Amount = Model_InBillItemInfo.Price * Model_InBillItemInfo.Quantity;
                    // The first row with a negative price stops the whole add, and the message
                    // names that item; quantity sign is not checked here.
                    if (Model_InBillItemInfo.Price < 0)
                    {
                        errorInfo = "01|" + Model_InBillItemInfo.Item_Name + " 的入库价不能为负数!";
                        return false;
                    }

                    decAmount += Model_InBillItemInfo.Amount;

                    Model_InBillItemsInfo.Add(Model_InBillItemInfo);
                }
                //基本信息
                if (string.IsNullOrEmpty(InClassCode) || InClassCode == "-9999")
                {
                    errorInfo = "01|入库分类不能为空，并且必须从列表中选择!";
                    return false;
                }

                if (InClassCode == "02")
                {
                    if (string.IsNullOrEmpty(Supplier_Code) || Supplier_Code == "-9999")
                    {
                        errorInfo = "01|当入库类型为‘采购入库’时，供货对象不能为空并且必须从列表中选择!";
                        return false;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(Supplier_Name))
                    {
                        errorInfo = "01|供货对象不能为空!";
                        return false;
                    }
                }
                // An empty item list, such as a post with no item names, is rejected here after
                // the loop.
                if (Model_InBillItemsInfo.Count == 0)
                {
                    errorInfo = "01|入库礼品清单不能为空!";
                    return false;
                }
                Model_bill.Out_Bill_No = "";
                Model_bill.Invoice_No = "";
                Model_bill.Storage_Code = "";
                Model_bill.Storage_Name = "";
                Model_bill.In_Class_Code = InClassCode;
                Model_bill.In_Class_Name = InClassCode_hiddenValue;

                //往来单位 
                Model_bill.Supplier_Code = Supplier_Code; //往来单位编码
                Model_bill.Supplier_Name = Supplier_Name;

                Model_bill.Supplier_Type = Supplier_Type;//往来单位类型
                Model_bill.Register_Code = this.EmployeeID;
                Model_bill.Register_Name = this.EmployeeName;

                // Registration and check use the same employee and current time, and Status is
                // Checked, so the bill is stored already approved.
                Model_bill.Register_Date = DateTime.Now;
                Model_bill.Checker_Code = this.EmployeeID;
                Model_bill.Checker_Name = this.EmployeeName;
                Model_bill.Check_Date = DateTime.Now;
                // The bill total is the sum of the recomputed row amounts.
                Model_bill.Bill_Amount = decAmount;
                Model_bill.Print_Count = 0;
                Model_bill.Last_Print_Date = DateHelper.NULL_DATE;
                Model_bill.Status = Convert.ToInt32(Core.Enums.StockManage.BillStatus.Checked).ToString("d");
                Model_bill.Remark = Remark;

                //处理绑定到模型
                Model_bill.Shop_Code = this.ShopCode;
                Model_bill.Shop_Name = this.ShopName;
                Model_bill.Items = Model_InBillItemsInfo;
            }
            catch (Exception Exc)
            {
                // Any exception while parsing or building, such as a non-numeric price or
                // quantity, becomes this message and nothing is saved.
                errorInfo = "数据赋值及校验失败：" + Exc.Message;
                return false;
            }

            //执行处理
            try
            {
                string message = null;
                // InBill saves the bill, possibly split into several, and returns every bill
                // number in billNoList; on failure its message becomes the reply.
                bool success = new Core.Business.Gift.InBill().Add_AutoSplitBill(Model_bill, this.SystemConfig, out billNoList, out message);
                if (success)
                {
                    return true;
                }
                else
                {
                    errorInfo = message;
                    return false;
                }
            }
            catch (Exception e)
            {
                errorInfo = "执行处理时发生异常：" + e.Message;
                return false;
            }
        }

        #region 完成初始化

        /// <summary>
        /// 完成初始化
        /// </summary>
        private bool FinishInit(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                // A false result is reported as the completion flag update failing, while an
                // exception is caught and reported with its own message.
                bool success = new Core.Business.Gift.Stock().FinishStockInit(this.ShopCode);
                if (!success)
                {
                    errorInfo = "更新初始化完成标记失败！";
                    return false;
                }

                return true;

            }
            catch (Exception e)
            {
                errorInfo = "操作失败：" + e.Message;

                return false;
            }
        }
        #endregion
    }
}
