/*
 * Records an outbound stock bill. A plain GET only shows a newly generated bill number, while any
 * request that carries an act query value is handled as AJAX: Page_Load dispatches it, replies
 * through ResponseOk or ResponseError, and returns. Add reads the bill header and the comma-joined
 * item lines from the posted form, builds an OutBillInfo and saves it through
 * OutBill.Add_AutoSplitBill. Add reports failure through its out parameters rather than by
 * throwing, and many of its messages start with 01|.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.ObneVel.goods
{
    public class chargeitem_out : WebBase.BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblBillNo;
        protected PRINENOR.Controls.TextBox txtOutClass;
        protected System.Web.UI.WebControls.HiddenField txtOutClass_hiddenValue;
        protected PRINENOR.Controls.TextBox txtSupplier;
        protected System.Web.UI.WebControls.HiddenField txtSupplier_hiddenValue;
        protected PRINENOR.Controls.TextBox txtRemark;
        protected PRINENOR.Controls.TextBox txtItemName;
        protected System.Web.UI.WebControls.HiddenField txtItemName_hiddenValue;
        protected System.Web.UI.WebControls.HiddenField hfUnit;
        protected System.Web.UI.WebControls.HiddenField hfItemType;
        protected System.Web.UI.WebControls.HiddenField hfItemCategory;
        protected PRINENOR.Controls.TextBox txtPrice;
        protected PRINENOR.Controls.TextBox txtQuantity;
        protected PRINENOR.Controls.TextBox txtAmount;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        #region 页面初始操作
        protected void Page_Load(object sender, EventArgs e)
        {
            //---若为AJAX处理，则分解处理---
            string postAction = Request.QueryString["act"];
            // Any act value takes this path and skips the normal load; an unrecognised act leaves
            // result false and errInfo null, so the reply names that act.
            if (!string.IsNullOrEmpty(postAction))
            {
                postAction = postAction.ToLower();

                bool result = false;
                List<string> billNoList = null;
                string errInfo = null;

                switch (postAction)
                {
                    case "add":
                        result = Add(out billNoList, out errInfo);
                        break;
                }
                if (result)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(errInfo))
                    {
                        errInfo = "未知的参数值：act=" + postAction;
                    }
                    this.ResponseError(errInfo);
                }
                return;
            }
            //---若非AJAX处理，就为初始加载页面处理---
            if ((!Page.IsPostBack))
            {
                Core.Business.Goods.BillNoHelper helper = new Core.Business.Goods.BillNoHelper();
                // The number is only displayed: Add never reads lblBillNo, and saved bill numbers
                // come back from Add_AutoSplitBill.
                string newBillNo = helper.GetNewBillNo(this.ShopCode, "2", this.SystemConfig);
                lblBillNo.Text = newBillNo;
            }
        }
        #endregion

        #region Add:AJAX-提交刷新页面操作======================================
        /// <summary>
        /// Add:AJAX-提交刷新页面操作
        /// </summary>
        private bool Add(out List<string> billNoList, out string errorInfo)
        {
            billNoList = null;
            errorInfo = string.Empty;
            Core.Model.Goods.OutBillInfo cicmInfo = new Core.Model.Goods.OutBillInfo();

            #region 数据赋值及校验
            try
            {
                string outClass = Request.Form["txtOutClass"];
                string outClassCode = Request.Form["txtOutClass_hiddenValue"];
                string supplier = Request.Form["txtSupplier"];
                string supplierCode = Request.Form["txtSupplier_hiddenValue"];
                string remark = Utils.StringHelper.HtmlEncode(Request.Form["txtRemark"]);

                string totalAmount = Request.Form["hfTotalAmount"];

                string ReceiverType = "";
                // Code "02" selects the supplier receiver type; the same check further down
                // requires a supplier code picked from the list.
                if (outClassCode == "02")
                {
                    ReceiverType = ((int)(Core.Enums.ChargeItemSupplierType.Supplier)).ToString("d");
                }
                else
                {
                    ReceiverType = ((int)(Core.Enums.ChargeItemSupplierType.Other)).ToString("d");
                }

                // The posted fields are parallel lists: position i in every array describes the
                // same line. The loop length comes from item_Name, so "A,B" with prices "3,4"
                // gives two lines, and a shorter array throws into the outer catch.
                string[] item_Type = (Request.Form["hfItemType"] ?? string.Empty).Split(',');
                string[] item_Category = (Request.Form["hfItemCategory"] ?? string.Empty).Split(',');
                string[] item_Name = (Request.Form["hfItemName"] ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] item_Code = (Request.Form["hfItemCode"] ?? string.Empty).Split(',');
                string[] item_Unit = (Request.Form["hfUnit"] ?? string.Empty).Split(',');
                string[] item_Price = (Request.Form["txtPrice"] ?? string.Empty).Split(',');
                string[] item_Quantity = (Request.Form["txtQuantity"] ?? string.Empty).Split(',');
                string[] item_Amount = (Request.Form["hfAmount"] ?? string.Empty).Split(',');
                string totalAmountCheck = Request.Form["hfTotalAmount"];

                List<Core.Model.Goods.BillItemInfo> itemList = new List<Core.Model.Goods.BillItemInfo>();
                Core.Model.Goods.BillItemInfo itemInfo = null;

                // decimal.Parse fails on a missing or non-numeric total, and the catch at the end
                // turns that into an error reply.
                decimal totalAmountCheckDecimal = decimal.Parse(totalAmountCheck);
                decimal totalAmountSum = 0;
                for (int i = 0; i < item_Name.Length; i++)
                {
                    string itemType = item_Type[i];
                    string itemCategory = item_Category[i];
                    string itemName = item_Name[i];
                    string itemCode = item_Code[i];
                    string itemUnit = item_Unit[i];
                    string itemPrice = item_Price[i];
                    string itemQuantity = item_Quantity[i];
                    string itemAmount = item_Amount[i];

                    itemInfo = new Core.Model.Goods.BillItemInfo();
                    itemInfo.Item_Type = itemType;
                    itemInfo.Item_Category = itemCategory;
                    itemInfo.Item_Name = itemName;
                    itemInfo.Item_Code = itemCode;
                    try
                    {
                        // A failed pinyin conversion is swallowed and leaves Input_Code unset, so
                        // the line is still saved.
                        itemInfo.Input_Code = Utils.CodeChangeHelper.GetPinYinCodeUpper(itemName);
                    }
                    catch
                    {
                    }
                    itemInfo.Unit = itemUnit;
                    itemInfo.Price = decimal.Parse(itemPrice);
                    itemInfo.Quantity = decimal.Parse(itemQuantity);
                    // The line amount is recalculated as price times quantity, for example 2.5 × 4
                    // = 10.0.
                    itemInfo.Amount = itemInfo.Price * itemInfo.Quantity;

                    totalAmountSum += itemInfo.Amount;

                    itemList.Add(itemInfo);
                }

                //校验
                if (string.IsNullOrEmpty(outClassCode) || outClassCode=="-9999")
                {
                    errorInfo = "01|出库分类不能为空，并且必须从列表中选择!";
                    return false;
                }
                if (outClassCode == "02")
                {
                    if (string.IsNullOrEmpty(supplierCode) || supplierCode=="-9999")
                    {
                        errorInfo = "01|当出库类型为‘返厂出库’时，收货对象不能为空并且必须从列表中选择!";
                        return false;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(supplier))
                    {
                        errorInfo = "01|收货对象不能为空!";
                        return false;
                    }
                }
                if (itemList.Count == 0)
                {
                    errorInfo = "01|出库商品清单不能为空!";
                    return false;
                }
                cicmInfo.In_Bill_No = "";
                cicmInfo.Storage_Code = "";
                cicmInfo.Storage_Name = "";
                cicmInfo.Out_Class_Code = outClassCode;
                cicmInfo.Out_Class_Name = outClass;
                cicmInfo.Receiver_Code = supplierCode;
                cicmInfo.Receiver_Name = supplier;
                cicmInfo.Receiver_Type = ReceiverType;
                cicmInfo.Register_Code = base.EmployeeID;
                cicmInfo.Register_Name = base.EmployeeName;
                cicmInfo.Register_Date = System.DateTime.Now;
                // The registering employee is also recorded as the checker at the same moment, and
                // the status is set to Checked, so the bill is stored as already checked.
                cicmInfo.Checker_Code = base.EmployeeID;
                cicmInfo.Checker_Name = base.EmployeeName;
                cicmInfo.Check_Date = System.DateTime.Now;
                // The stored bill total is the posted hfTotalAmount value, converted with
                // Convert.ToDecimal.
                cicmInfo.Bill_Amount = System.Convert.ToDecimal(totalAmount);
                cicmInfo.Print_Count = 0;
                cicmInfo.Last_Print_Date = Utils.DateHelper.NULL_DATE; //最后执行打印时间
                cicmInfo.Status = ((int)(Core.Enums.ChargeItemBillStatus.Checked)).ToString("d");
                cicmInfo.Remark = remark;
                cicmInfo.Shop_Code = this.ShopCode;
                cicmInfo.Shop_Name = this.ShopName;

                cicmInfo.Items = itemList;
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            try
            {
                string result = null;
                Core.Business.Goods.OutBill outBillBus = new Core.Business.Goods.OutBill();
                // On success billNoList receives the saved bill numbers; on failure the business
                // layer's message is passed back unchanged as errorInfo.
                bool opResult = outBillBus.Add_AutoSplitBill(cicmInfo,this.SystemConfig, out billNoList, out result);
                if (opResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = result;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the save step get a different prefix from validation errors, so
                // the reply shows which stage failed.
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
