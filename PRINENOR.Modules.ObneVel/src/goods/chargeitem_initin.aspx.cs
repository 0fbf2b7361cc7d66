/*
 * Drives the stock initialisation page, where opening stock is entered as stock-in bills and the
 * initialisation is then marked complete. Requests with act=add or act=fininshinit are answered as
 * text calls. Add builds an InBillInfo from posted parallel row lists, with class "01", supplier
 * "本店" and Checked status fixed, and saves it through InBill.Add_AutoSplitBill; FinishInit sets
 * the shop's completion flag through Stock.FinishStockInit. On a normal first render a new bill
 * number is shown, and once initialisation is complete the action bar is hidden and item entry
 * disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.ObneVel.goods
{
    /// <summary>
    /// 商品库存初始化-入库
    /// </summary>
    public class chargeitem_initin : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Label lblBillNo;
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
            // The booking control gets the shop code before any branch, so it has it on text calls
            // as well.
            uc_chargeitem_book1.ShopCode = ShopCode;
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool succeeded = false;
                List<string> billNoList = null;
                string errorInfo = null;
                switch (act)
                {
                    // A successful add writes its own "ok|" reply with the joined bill numbers and
                    // ends the response; on failure it breaks out to the error reply.
                    case "add":
                        //录入
                        succeeded = Add(out billNoList, out errorInfo);
                        if (succeeded)
                        {
                            string msg = string.Join(",", billNoList.ToArray());   //编号数组用逗号拼接成字符串
                            Response.Write("ok|" + msg);
                            Response.End();
                        }
                        break;
                    // The act value must read "fininshinit" exactly, after lower-casing, to reach
                    // FinishInit.
                    case "fininshinit":
                        //完成初始化
                        succeeded = this.FinishInit(out errorInfo);
                        break;
                }

                // Only FinishInit reaches ResponseOk here, because a successful add has already
                // ended the response.
                if (succeeded)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    // Both known acts keep the errorInfo set by their method; any other act gets
                    // the unknown-parameter message.
                    if (act != "add" && act != "fininshinit") errorInfo = "未知的参数值：act=" + act;
                    ResponseError(errorInfo);
                    return;
                }
            }

            if (!Page.IsPostBack)
            {
                BillNoHelper billNoB = new BillNoHelper();
                // A fresh bill number is shown on each first render; Add does not read it, and the
                // saved numbers come back from Add_AutoSplitBill.
                string billNo = billNoB.GetNewBillNo(base.ShopCode, "1", base.SystemConfig);
                this.lblBillNo.Text = billNo;

                bool isInited = false;
                PRINENOR.Modules.ObneVel.Core.Business.Goods.Stock stockB = new PRINENOR.Modules.ObneVel.Core.Business.Goods.Stock();
                // Entry stays open only while initialisation is incomplete; once the flag is set,
                // the action bar and item entry are locked and a red note says so.
                stockB.CheckStockInitStatus(base.ShopCode, out isInited);
                if (isInited)
                {
                    divActBar.Visible = false;
                    this.txtItemName.Enabled = false;
                    this.lblNote.Text = "商品库存初始化已完成";
                    this.lblNote.ForeColor = System.Drawing.Color.Red;
                }
            }
        }


        /// <summary>
        /// 添加商品入库单
        /// </summary>
        /// <param name="billNoList"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out List<string> billNoList, out string errorInfo)
        {
            billNoList = null;
            errorInfo = string.Empty;

            // Free and Basic soft levels get the function-limit message and false before any form
            // data is read.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == PRINENOR.BizComponents.CommonEntities.Enums.SoftLevel.Free
                || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == PRINENOR.BizComponents.CommonEntities.Enums.SoftLevel.Basic)
            {
                //当前版本值开通了%s权限
                errorInfo = GetSoftFunctionLimitNoteMsg(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }

            InBillInfo info = new InBillInfo();
            try
            {
                // The header values are fixed rather than posted: class "01", supplier name "本店",
                // and no supplier or storage code; only the remark and the total come from the
                // form.
                string storageName = "";
                string supplierName = "本店";

                string classCode = "01";
                string storageCode = "";
                string supplierCode = ""; //供应商编码为空
                // Casting the enum to int and formatting it gives the same numeric string as
                // Other.ToString("d").
                string supplierType = ((int)ChargeItemSupplierType.Other).ToString("d");
                string remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                string totalAmount = Request.Form["hfTotalAmount"];
                
                //每行商品
                #region 每条商品记录
                //no row listed: none of its fields is posted
                string itemTypes = Request.Form["hfItemType"] ?? string.Empty;  // 商品类型
                string itemCategorys = Request.Form["hfItemCategory"] ?? string.Empty;  // 商品分类
                string itemNames = Request.Form["hfItemName"] ?? string.Empty;  // 商品名称
                string itemCodes = Request.Form["hfItemCode"] ?? string.Empty;  // 商品代码
                string units = Request.Form["hfUnit"] ?? string.Empty;  // 单位
                string prices = Request.Form["txtPrice"] ?? string.Empty;  // 价格
                string quantities = Request.Form["txtQuantity"] ?? string.Empty; // 数量
                string amounts = Request.Form["hfAmount"] ?? string.Empty; // 每行合计金额
                #endregion

                string[] typeArray = itemTypes.Split(',');
                string[] categoryArray = itemCategorys.Split(',');
                // The row count follows the non-empty names; with nothing posted this array is
                // empty, the loop is skipped and the empty-list check rejects the bill.
                string[] nameArray = itemNames.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] codeArray = itemCodes.Split(',');
                string[] unitArray = units.Split(',');
                string[] priceArray = prices.Split(',');
                string[] quantityArray = quantities.Split(',');
                string[] amountArray = amounts.Split(',');

                List<BillItemInfo> list = new List<BillItemInfo>();
                BillItemInfo itemInfo = null;
                // hfTotalAmount must parse as a decimal, otherwise the add fails with the
                // assignment message; Bill_Amount itself is summed from the rows.
                decimal totalPrice = decimal.Parse(totalAmount);
                decimal itemsTotal = 0m;

                // Every other list needs at least as many entries as the name list, or indexing
                // throws and the catch below reports it.
                for (int i = 0; i < nameArray.Length; i++)
                {
                    string itemtype = typeArray[i];
                    string itemcategory = categoryArray[i];
                    string itemname = nameArray[i];
                    string itemcode = codeArray[i];
                    string itemunit = unitArray[i];
                    string price = priceArray[i];
                    string quantity = quantityArray[i];
                    string amount = amountArray[i];

                    itemInfo = new BillItemInfo();
                    itemInfo.Item_Type = itemtype;
                    itemInfo.Item_Category = itemcategory;
                    itemInfo.Item_Name = itemname;
                    itemInfo.Item_Code = itemcode;
                    // A failure to derive the pinyin code only leaves Input_Code unset; the row is
                    // still added.
                    try
                    {
                        //拼音
                        itemInfo.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(itemname);
                    }
                    catch { }

                    itemInfo.Unit = itemunit;
                    // Amount is Price × Quantity, so 3.5 × 10 gives 35, and itemsTotal adds each
                    // Amount into Bill_Amount.
                    itemInfo.Price = decimal.Parse(price);
                    itemInfo.Quantity = decimal.Parse(quantity);
                    itemInfo.Amount = itemInfo.Price * itemInfo.Quantity;
                    itemsTotal += itemInfo.Amount;

                    list.Add(itemInfo);
                }
                // These checks run only after every row has parsed, so a malformed row is reported
                // first.
                if (string.IsNullOrEmpty(classCode) || classCode    == "-9999")
                {
                    errorInfo = "01|入库分类不能为空，并且必须从列表中选择!";
                    return false;
                }
                else if (classCode == "02")
                {
                    if (string.IsNullOrEmpty(supplierCode) || supplierCode == "-9999")
                    {
                        errorInfo = "01|当入库类型为‘采购入库’时，供货对象不能为空并且必须从列表中选择!";
                        return false;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(supplierName))
                    {
                        errorInfo = "01|供货对象不能为空!";
                        return false;
                    }
                }
                if (list.Count == 0)
                {
                    errorInfo = "01|入库商品清单不能为空!";
                    return false;
                }

                info.Out_Bill_No = "";
                info.Invoice_No = "";
                info.Storage_Code = storageCode;
                info.Storage_Name = storageName;
                info.In_Class_Code = classCode;
                // The class name is fixed to "初始入库" alongside code "01".
                info.In_Class_Name = "初始入库";
                info.Supplier_Code = supplierCode;
                info.Supplier_Name = supplierName;
                info.Supplier_Type = supplierType;
                info.Register_Code = base.EmployeeID;
                info.Register_Name = base.EmployeeName;
                info.Register_Date = System.DateTime.Now;
                info.Checker_Code = base.EmployeeID;
                info.Checker_Name = base.EmployeeName;
                info.Check_Date = System.DateTime.Now;
                info.Bill_Amount = itemsTotal;
                info.Print_Count = 0;
                info.Last_Print_Date = DateHelper.NULL_DATE;
                // Initial bills are saved directly in Checked status, with the current employee as
                // both register and checker.
                info.Status = ((int) ChargeItemBillStatus.Checked).ToString("d");
                info.Remark = remark;
                info.Shop_Code = base.ShopCode;
                info.Shop_Name = base.ShopName;
                info.Items = list;
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            string sError;
            try
            {
                sError = null;
                //执行新增
                bool bResult = new Core.Business.Goods.InBill().Add_AutoSplitBill(info, base.SystemConfig, out billNoList, out sError);
                if (bResult)
                {
                    //单号和错误提示
                    return true;
                }
                else
                {
                    errorInfo = sError;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 完成商品库存初始化操作
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool FinishInit(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                PRINENOR.Modules.ObneVel.Core.Business.Goods.Stock stockB = new PRINENOR.Modules.ObneVel.Core.Business.Goods.Stock();
                // A false result from FinishStockInit is reported as a failed flag update, and
                // exceptions become an "操作失败" message; after success, first renders of this page
                // lock entry.
                bool bRes = stockB.FinishStockInit(base.ShopCode);
                if (!bRes)
                {
                    errorInfo = "更新初始化完成标记失败！";
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "操作失败：" + ex.Message;
                return false;
            }
        }

    }
}
