/*
 * Handles a goods stock-in form on two paths: a request carrying an act query value is answered as
 * a plain-text call, and any other request renders the entry form. For act=add, Add reads the
 * posted item rows as parallel comma-separated lists and builds an InBillInfo with one
 * BillItemInfo per row. It then checks class, supplier and row count and hands the bill to
 * InBill.Add_AutoSplitBill, whose returned bill numbers are written back as "ok|" followed by the
 * joined list. On the first render a new bill number is shown, and item entry is locked until the
 * shop's stock initialisation is complete.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using System.Web.UI.WebControls;
using System.Linq;
using System.Drawing;
using SoftInfo = PRINENOR.FX.Core.SystemInfo.SoftInfo;

namespace PRINENOR.Modules.ObneVel.goods
{
    public class chargeitem_in : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Label lblBillNo;
        protected PRINENOR.Controls.TextBox txtInClass;
        protected HiddenField txtInClass_hiddenValue;
        protected PRINENOR.Controls.TextBox txtSupplier;
        protected HiddenField txtSupplier_hiddenValue;
        protected PRINENOR.Controls.TextBox txtRemark;
        protected PRINENOR.Controls.TextBox txtItemName;
        protected HiddenField txtItemName_hiddenValue;
        protected HiddenField hfUnit;
        protected HiddenField hfItemType;
        protected HiddenField hfItemCategory;
        protected PRINENOR.Controls.TextBox txtPrice;
        protected PRINENOR.Controls.TextBox txtQuantity;
        protected PRINENOR.Controls.TextBox txtAmount;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divActBar;
        protected HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected Label lblNote;
        protected uc_chargeitem_book uc_chargeitem_book1;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
        protected PRINENOR.Controls.TextBox txtQuantity2;
        protected PRINENOR.Controls.TextBox txtPrice2;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The booking user control is given the shop code on every request, text calls
            // included, before any branch runs.
            uc_chargeitem_book1.ShopCode = ShopCode;
            string act = Request.QueryString["act"];

            #region Add DataHandle

            // A non-empty act turns the request into a text call answered without rendering the
            // page; the return at the end of this block keeps the form setup below from running.
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();

                bool added = false;
                List<string> billNoList = null;
                string errorInfo = null;
                // Only "add" is handled here; any other act leaves added false and goes to the
                // error reply.
                switch (act)
                {
                    case "add":
                        added = Add(out billNoList, out errorInfo);
                        break;
                }

                if (added)
                {
                    // billNoList is a list, so each assigned number is joined with commas; two
                    // numbers N1 and N2 give "ok|N1,N2".
                    string billNoList_Str = string.Join(",", billNoList.ToArray());
                    Response.Write("ok|" + billNoList_Str);
                    // Response.End stops the request so nothing is sent after the text reply.
                    Response.End();
                }
                else
                {
                    if (string.IsNullOrEmpty(act)) { errorInfo = "未知的参数值：act=" + act; }
                    // errorInfo carries Add's message; the messages from its field checks start
                    // with a "01|" prefix ahead of the text.
                    ResponseError(errorInfo);
                }

                return;
            }
            #endregion


            if (!Page.IsPostBack)
            {
                // On first render only, a new bill number is fetched for the shop and shown on the
                // form; Add does not read it back.
                BillNoHelper b = new BillNoHelper();

                string newBillNo = b.GetNewBillNo(ShopCode, "1", SystemConfig);
                lblBillNo.Text = newBillNo;

                bool initStatus = false;
                // Stock-in needs finished stock initialisation; when the check reports false the
                // action bar is hidden and item entry disabled, so no list can be built, and a red
                // note explains why.
                new Stock().CheckStockInitStatus(ShopCode, out initStatus);
                if (!initStatus)
                {
                    divActBar.Visible = false;
                    this.txtItemName.Enabled = false;

                    lblNote.Text = "商品库存初始化尚未完成，请先完成库存初始化";
                    lblNote.ForeColor = Color.Red;
                }
            }
        }

        #region Add

        /// <summary>
        /// 添加
        /// </summary>
        /// <returns>返回值是否添加成功</returns>
        private bool Add(out List<string> billNoList, out string errorInfo)
        {
            billNoList = null;
            errorInfo = string.Empty;

            // Soft levels "1" and "2" get the function-limit message and false before any form
            // data is read.
            if (SoftInfo.SoftLevel == "1" || SoftInfo.SoftLevel == "2")
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(SoftInfo.SoftLevelName);
                return false;
            }

            InBillInfo billInfo = new InBillInfo();
            #region 为实体赋值并且进行校验
            // Reading the form, parsing rows, validating and filling billInfo share one try, so
            // any parse or index error becomes a "数据赋值及校验失败" message and a false result.
            try
            {
                string inClassName = Request.Form["txtInClass"];
                // Picker fields post their display text under the control name and the selected
                // code under the _hiddenValue name; the checks below use the code, and the bill
                // stores both.
                string inClassCode = Request.Form["txtInClass_hiddenValue"];

                string supplierName = Request.Form["txtSupplier"];
                string supplierCode = Request.Form["txtSupplier_hiddenValue"];

                // The remark is HTML-encoded before it goes into the bill.
                string remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);

                string supplierType = "";
                // Both branches give supplierType the numeric string of
                // ChargeItemSupplierType.Other, whatever the class code is.
                if (inClassCode == "02") { supplierType = ChargeItemSupplierType.Other.ToString("d"); }
                else
                { supplierType = ChargeItemSupplierType.Other.ToString("d"); }

                //no row listed: none of its fields is posted
                string itemTypeArr = Request.Form["hfItemType"] ?? string.Empty;
                string itemCategoryArr = Request.Form["hfItemCategory"] ?? string.Empty;
                string itemNameArr = Request.Form["hfItemName"] ?? string.Empty;
                string itemCodeArr = Request.Form["hfItemCode"] ?? string.Empty;

                string unitArr = Request.Form["hfUnit"] ?? string.Empty;
                string priceArr = Request.Form["txtPrice"] ?? string.Empty;
                string quantityArr = Request.Form["txtQuantity"] ?? string.Empty;
                string amountArr = Request.Form["hfAmount"] ?? string.Empty;

                string totalAmountValue = Request.Form["hfTotalAmount"];

                // Each row field arrives as one comma-joined string with one entry per row, so
                // index i in every array belongs to the same row.
                string[] itemType = itemTypeArr.Split(',');
                string[] itemCategory = itemCategoryArr.Split(',');
                // Only the name list drops empty entries, and its length sets the row count; with
                // no rows posted, "" splits to one empty entry in the other arrays but to none
                // here, so the loop is skipped and the empty-list check fires.
                string[] itemName = itemNameArr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] itemCode = itemCodeArr.Split(',');

                string[] unit = unitArr.Split(',');
                string[] price = priceArr.Split(',');
                string[] quantity = quantityArr.Split(',');
                string[] amount = amountArr.Split(',');

                List<BillItemInfo> items = new List<BillItemInfo>();

                BillItemInfo itemEntity = null;
                // hfTotalAmount must parse as a decimal; a missing or non-numeric value throws and
                // the whole add fails with the assignment message.
                decimal itemTotalAmount = decimal.Parse(totalAmountValue);
                decimal itemCheckTotalAmount = 0;

                // If any other array is shorter than the name array, indexing it throws
                // IndexOutOfRangeException, which the outer catch reports.
                for (int i = 0; i < itemName.Length; i++)
                {
                    string _itemType = itemType[i];
                    string _itemCategory = itemCategory[i];
                    string _itemName = itemName[i];
                    string _itemCode = itemCode[i];

                    string _unit = unit[i];
                    string _price = price[i];
                    string _quantity = quantity[i];
                    string value = amount[i];

                    itemEntity = new BillItemInfo();
                    itemEntity.Item_Type = _itemType;
                    itemEntity.Item_Category = _itemCategory;
                    itemEntity.Item_Name = _itemName;
                    itemEntity.Item_Code = _itemCode;
                    // A failure to derive the pinyin input code is ignored; the row is still added
                    // with Input_Code unset.
                    try
                    {
                        itemEntity.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(_itemName);
                    }
                    catch
                    {
                        
                    }
                    itemEntity.Unit = _unit;

                    // Price and quantity are parsed with decimal.Parse and Amount is recomputed
                    // from them: price 12.5 and quantity 4 give 50, and the running sum becomes
                    // Bill_Amount.
                    itemEntity.Price = decimal.Parse(_price);
                    itemEntity.Quantity = decimal.Parse(_quantity);
                    itemEntity.Amount = itemEntity.Price * itemEntity.Quantity;
                    itemCheckTotalAmount = itemCheckTotalAmount + itemEntity.Amount;

                    items.Add(itemEntity);
                }

                // These checks run only after every row has parsed, so a malformed row is reported
                // before a missing class; "-9999" is rejected just like an empty code.
                if (string.IsNullOrEmpty(inClassCode) || inClassCode == "-9999") { errorInfo = "01|入库分类不能为空，并且必须从列表中选择!"; return false; }

                // Class "02" needs a supplier picked from the list, so a code must be present;
                // other classes accept a typed supplier name.
                if (inClassCode == "02")
                {
                    if (string.IsNullOrEmpty(supplierCode) || supplierCode == "-9999") { errorInfo = "01|当入库类型为‘采购入库’时，供货对象不能为空并且必须从列表中选择!"; return false; }
                }
                else
                {
                    if (string.IsNullOrEmpty(supplierName)) { errorInfo = "01|供货对象不能为空!"; return false; }
                }

                if (items.Count == 0) { errorInfo = "01|入库商品清单不能为空!"; return false; }

                #region 获取实体信息
                // Storage, outbound bill and invoice fields are set to empty strings, and the
                // current employee is recorded as both register and checker with DateTime.Now.
                billInfo.Out_Bill_No = "";
                billInfo.Invoice_No = "";
                billInfo.Storage_Code = "";
                billInfo.Storage_Name = "";

                billInfo.In_Class_Code = inClassCode;
                billInfo.In_Class_Name = inClassName;

                billInfo.Supplier_Code = supplierCode;
                billInfo.Supplier_Name = supplierName;
                billInfo.Supplier_Type = supplierType;

                billInfo.Register_Code = EmployeeID;
                billInfo.Register_Name = EmployeeName;
                billInfo.Register_Date = DateTime.Now;

                billInfo.Checker_Code = EmployeeID;
                billInfo.Checker_Name = EmployeeName;
                billInfo.Check_Date = DateTime.Now;
                billInfo.Bill_Amount = itemCheckTotalAmount;

                billInfo.Print_Count = 0;
                billInfo.Last_Print_Date = DateHelper.NULL_DATE;

                // A new bill is stored in NewBill status, written as the enum's numeric string.
                billInfo.Status = ChargeItemBillStatus.NewBill.ToString("d");

                billInfo.Remark = remark;
                billInfo.Shop_Code = ShopCode;
                billInfo.Shop_Name = ShopName;
                #endregion

                billInfo.Items = items;

            }
            catch (Exception ex) { errorInfo = "数据赋值及校验失败：" + ex.Message; return false; }
            #endregion

            #region 添加记录
            try
            {
                string addError = null;
                // Add_AutoSplitBill saves the bill and fills billNoList with the assigned numbers;
                // a false result passes its error text through unchanged, and an exception becomes
                // an "执行处理时发生异常" message.
                bool result = new InBill().Add_AutoSplitBill(billInfo, SystemConfig, out billNoList, out addError);
                if (!result)
                {
                    errorInfo = addError;
                    return false;
                }

                //添加成功返回true
                return true;

            }
            catch (Exception ex) { errorInfo = "执行处理时发生异常：" + ex.Message; return false; }
            #endregion
        }
        #endregion
    }

}
