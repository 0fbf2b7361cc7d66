/*
 * Handles the gift out-bill entry page. On a normal first request it only shows a newly generated
 * bill number, while a request carrying an act query value is an Ajax call answered in plain text.
 * For act "add", Page_Load calls Add, which reads the posted header fields and the comma-joined
 * item columns, builds and validates an OutBillInfo, and passes it to OutBill.Add_AutoSplitBill.
 * The bill numbers that call returns come back through Add's out parameter and are written as
 * "ok|" plus the comma-joined list; any failure text goes to ResponseError instead.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;

using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Business.Gift;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_out : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            #region aJax Operate
            // Any non-empty act makes this an Ajax request, and the method always returns inside
            // this branch, so the page-building code below never runs for it.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercasing lets "ADD" or "Add" match the same way as "add".
                act = act.ToLower();
                #region Ajax
                bool ok = false;
                List<string> billNoList = null;
                string error = null;
                if (act == "add")
                {
                    ok = Add(out billNoList, out error);
                }

                // billNoList is read only when ok is true, which happens only after
                // Add_AutoSplitBill succeeded and filled it; for example, returned numbers X1 and
                // X2 give the reply "ok|X1,X2".
                if (ok)
                {
                    string returnMsg = String.Join(",", billNoList.ToArray());
                    this.Response.Write("ok|" + returnMsg );
                    // Response.End stops the request here, so none of the page markup is appended
                    // to the plain-text reply.
                    this.Response.End();
                }
                else
                {
                    // An act other than "add" leaves ok false and error null, so the unknown-act
                    // message is used; error texts set by Add are passed on unchanged.
                    if (string.IsNullOrEmpty(error))
                        error = "未知的参数值：act=" + act;
                    ResponseError(error);
                }
                #endregion
                return;
            }
            #endregion

            #region 初次加载
            //在此事件中只需处理有关权限的操作，数据加载放到JS中动态异步进行
            if (!Page.IsPostBack)
            {
                //加载出库单号
                BillNoHelper BH = new BillNoHelper();
                // The number is generated only on the first request and not on postbacks, so the
                // label keeps the number first shown to the user.
                string newBillNo = BH.GetNewBillNo(this.ShopCode, "2", this.SystemConfig);
                this.lblBillNo.Text = newBillNo;
            }
            #endregion
        }



        #region Ajax功能


        #region Add
        /// <summary>
        /// Returns true only when the bill was stored, and on every false return errorInfo holds
        /// the reason. Validation messages start with "01|", while exception messages start with a
        /// plain description followed by the exception text. The first try block covers reading,
        /// parsing and checking the form, and the second covers the save, so the two can be told
        /// apart by their message prefix.
        /// </summary>
        private bool Add(out List<string> billNoList, out string errorInfo)
        {

            billNoList = null;
            errorInfo = string.Empty;

            // bill is declared outside the try blocks so the second block can use the values
            // filled in by the first.
            OutBillInfo bill = new OutBillInfo();

            try
            {
                string txtOutClass_text = Request.Form["txtOutClass"];
                string txtOutClass_hiddenValue = Request.Form["txtOutClass_hiddenValue"];

                string txtTradingObject = Request.Form["txtTradingObject"];
                string txtTradingObject_hiddenValue = Request.Form["txtTradingObject_hiddenValue"];

                // Only the remark is HTML-encoded before it is stored; the other text fields are
                // taken as posted.
                string txtRemark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                string hfTotalAmount = Request.Form["hfTotalAmount"];

                //items (no row listed: none of its fields is posted)
                string hfItemName = Request.Form["hfItemName"] ?? string.Empty;
                // Each item column arrives as one comma-separated string, with one entry per row
                // in the same order; the ?? keeps Split from being called on null when a column is
                // absent.
                string hfItemCode = Request.Form["hfItemCode"] ?? string.Empty;
                string hfUnit = Request.Form["hfUnit"] ?? string.Empty;
                string txtPrice = Request.Form["txtPrice"] ?? string.Empty;
                string txtQuantity = Request.Form["txtQuantity"] ?? string.Empty;
                string hfAmount = Request.Form["hfAmount"] ?? string.Empty;


                //特殊赋值 begin
                string tempReceiverType = "";
                if (txtOutClass_hiddenValue == "02")
                {
                    tempReceiverType = PRINENOR.Modules.Membershop.Core.Enums.StockManage.Product.SupplierType.Other.ToString("d");
                }
                else
                {
                    tempReceiverType = PRINENOR.Modules.Membershop.Core.Enums.StockManage.Product.SupplierType.Other.ToString("d");
                }
                //特殊赋值 end

                string[] hfItemName_array = hfItemName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // Row i of the bill is built from index i of every column array, so these arrays
                // must line up with the name array, which sets the loop count.
                string[] hfItemCode_array = hfItemCode.Split(',');
                string[] hfUnit_array = hfUnit.Split(',');
                string[] txtPrice_array = txtPrice.Split(',');
                string[] txtQuantity_array = txtQuantity.Split(',');
                string[] hfAmount_array = hfAmount.Split(',');

                List<BillItemInfo> itemEntityList = new List<BillItemInfo>();
                BillItemInfo tempItem = null;
                // decimal.Parse throws on a missing or non-numeric total, and the catch below
                // turns that into the assignment-failure message.
                decimal tempAmount = decimal.Parse(hfTotalAmount);

                decimal tempTotalAmount = 0;
                // The loop bound comes from the name array, so the number of rows equals the
                // number of non-empty names.
                for (int i = 0; i <= hfItemName_array.Length - 1; i++)
                {
                    string tempItemName = hfItemName_array[i];
                    string tempItemCode = hfItemCode_array[i];
                    string tempItemUnit = hfUnit_array[i];
                    string tempItemPrice = txtPrice_array[i];
                    string tempItemQuantity = txtQuantity_array[i];
                    string tempItemAmount = hfAmount_array[i];
                    tempItem = new BillItemInfo();
                    tempItem.Item_Name = tempItemName;
                    tempItem.Item_Code = tempItemCode;
                    // A name that cannot be converted to a pinyin code leaves Input_Code unset
                    // instead of failing the whole bill.
                    try
                    {
                        tempItem.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(tempItemName);
                    }
                    catch
                    {

                    }
                    tempItem.Unit = tempItemUnit;
                    tempItem.Price = Convert.ToDecimal(tempItemPrice);
                    tempItem.Quantity = Convert.ToDecimal(tempItemQuantity);
                    // The row amount is computed from price and quantity rather than taken from
                    // the form; for example, price 12.5 and quantity 4 give 50.
                    tempItem.Amount = tempItem.Price * tempItem.Quantity;

                    // A negative price stops the whole bill with the item's name in the message;
                    // this check runs before any header validation, so a bad price is reported
                    // first.
                    if (tempItem.Price < 0)
                    {
                        errorInfo = "01|" + tempItem.Item_Name + " 的出库价不能为负数!";
                        return false;
                    }
                    // This is the running total of all rows, so rows of 50 and 30 give a
                    // Bill_Amount of 80.
                    tempTotalAmount += tempItem.Amount;

                    itemEntityList.Add(tempItem);

                }

                #region 验证处理
                // The header checks run only after all rows are built, so an empty item list is
                // reported after the class and trading-object checks.
                if (string.IsNullOrEmpty(txtOutClass_hiddenValue) || txtOutClass_hiddenValue == "-9999")
                {
                    errorInfo = "01|出库分类不能为空，并且必须从列表中选择!";
                    return false;
                }

                // For class value "02" the trading object's hidden code must be set, meaning it
                // was picked from the list; for any other class a typed name is enough.
                if (txtOutClass_hiddenValue == "02")
                {
                    //返厂出库，往来单位必选
                    if (string.IsNullOrEmpty(txtTradingObject_hiddenValue) || txtTradingObject_hiddenValue == "-9999")
                    {
                        errorInfo = "01|当出库类型为‘返厂出库’时，往来单位不能为空并且必须从列表中选择!";
                        return false;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(txtTradingObject))
                    {
                        errorInfo = "01|往来单位不能为空!";
                        return false;
                    }
                }

                // When no names are posted the loop adds nothing, so this check rejects a bill
                // without rows.
                if (itemEntityList.Count == 0)
                {
                    errorInfo = "01|出库礼品清单不能为空!";
                    return false;
                }

                #endregion


                bill.In_Bill_No = "";
                bill.Storage_Code = "";
                bill.Storage_Name = "";
                bill.Out_Class_Code = txtOutClass_hiddenValue;
                bill.Out_Class_Name = txtOutClass_text;
                bill.Receiver_Code = txtTradingObject_hiddenValue;//供应商
                bill.Receiver_Name = txtTradingObject;//供应商
                bill.Receiver_Type = tempReceiverType;
                // The current employee is recorded as both registrar and checker with the current
                // time, and the status is set to Checked, so the bill is stored as already
                // checked.
                bill.Register_Code = this.EmployeeID;
                bill.Register_Name = this.EmployeeName;
                bill.Register_Date = DateTime.Now;
                bill.Checker_Code = this.EmployeeID;
                bill.Checker_Name = this.EmployeeName;
                bill.Check_Date = DateTime.Now;
                bill.Bill_Amount = tempTotalAmount;
                bill.Print_Count = 0;
                // A new bill has not been printed yet, so the count is zero and the last print
                // date takes the helper's null-date value.
                bill.Last_Print_Date = DateHelper.NULL_DATE;
                bill.Status = PRINENOR.Modules.Membershop.Core.Enums.StockManage.BillStatus.Checked.ToString("d");
                bill.Remark = txtRemark;
                bill.Shop_Code = this.ShopCode;
                bill.Shop_Name = this.ShopName;
                bill.Items = itemEntityList;

            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //执行处理
            try
            {
                string message = null;
                // Add_AutoSplitBill may store the bill as more than one bill and returns all their
                // numbers in billNoList; on false, its message becomes the error text.
                bool result = new OutBill().Add_AutoSplitBill(bill, this.SystemConfig, out billNoList, out message);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = message;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }


        }
        #endregion


        #endregion

    }
}
