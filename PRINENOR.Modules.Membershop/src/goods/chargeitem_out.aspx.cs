/*
 * Serves the stock-out bill entry page and its script requests. A non-empty "act" query value
 * makes the page answer one request and end. "loadSpecs" lists a stock item's spec rows as a JSON
 * array. "getItemPrice" returns a spec's price as text. "add" saves the posted bill and replies
 * "ok|" plus the new bill numbers, or an error text. Without "act", the first GET only fills
 * lblBillNo with a freshly generated number. Add reads comma-joined form fields that line up by
 * row index. It builds an OutBillInfo with one BillItemInfo per row, checks rows, header and
 * device IDs in that order, and then passes the bill to OutBill.Add_AutoSplitBill, which can
 * return several bill numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

using PRINENOR.Controls;

using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem;

namespace PRINENOR.Modules.Membershop.goods
{
    public class chargeitem_out : BasePage_Edit
    {
        /// <summary>
        /// Control fields bound by the markup; Add does not read values through them but takes the
        /// posted values by field name from Request.Form.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblBillNo;
        protected global::PRINENOR.Controls.TextBox txtOutClass;
        protected global::System.Web.UI.WebControls.HiddenField txtOutClass_hiddenValue;
        protected global::PRINENOR.Controls.TextBox txtTradingObject;
        protected global::System.Web.UI.WebControls.HiddenField txtTradingObject_hiddenValue;
        protected global::PRINENOR.Controls.TextBox txtRemark;
        protected global::PRINENOR.Controls.TextBox txtItemName;
        protected global::System.Web.UI.WebControls.HiddenField txtItemName_hiddenValue;
        protected global::System.Web.UI.WebControls.HiddenField hfUnit;
        protected global::System.Web.UI.WebControls.HiddenField hfItemType;
        protected global::System.Web.UI.WebControls.HiddenField hfItemCategory;
        protected global::PRINENOR.Controls.TextBox txtPrice;
        protected global::PRINENOR.Controls.TextBox txtQuantity;
        protected global::PRINENOR.Controls.TextBox txtAmount;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
        protected global::System.Web.UI.WebControls.DropDownList ddlSpecs;
        protected global::PRINENOR.Controls.TextBox txtQuantity2;
        protected global::PRINENOR.Controls.TextBox txtPrice2;
        protected global::PRINENOR.Controls.TextBox txtPriceEditor;
        protected global::PRINENOR.Controls.TextBox txtQuantityEditor;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any non-empty act is answered here and the method returns, so the page
            // initialisation further down runs only for ordinary page requests.
            string act = this.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Only a successful "add" sets this to true. "loadSpecs" and "getItemPrice" write
                // their own reply and call Response.End, which stops the request, so the shared
                // ok/error reply below is reached only for "add" or an unrecognised act.
                bool blIsHaveAction = false;
                List<string> billNoList = null;
                string errorInfo = null;

                switch (act)
                {
                    case "add":
                        blIsHaveAction = this.Add(out billNoList, out errorInfo);
                        break;

                    case "loadSpecs":
                        // int.Parse throws when masterStockID is missing or not a whole number, so
                        // the caller must always post it.
                        int masterStockID = int.Parse(this.Request.Form["masterStockID"]);

                        Stock stockBll = new Stock();
                        DataTable specsTable = stockBll.GetStockDetailDataList(masterStockID);
                        if (specsTable != null && specsTable.Rows.Count > 0)
                        {
                            List<string> jsonStockSpecsList = new List<string>();

                            // Each detail row becomes one object. For example, a row with spec
                            // code S1, spec Red and count 5 gives {"specCode":"S1",
                            // "specValue":"Red", "stockCount":"5"}, with the count sent as a
                            // string.
                            foreach (DataRow dr in specsTable.Rows)
                            {
                                string itemSpecCode = dr["Item_SpecCode"].ToString();
                                string itemSpecValue = dr["Item_Spec"].ToString();
                                decimal stockCount = Convert.ToDecimal(dr["Stock_Count"]);

                                string jsonSpecs = "{\"specCode\":\"" + itemSpecCode + "\", \"specValue\":\"" + itemSpecValue + "\", \"stockCount\":\"" + stockCount.ToString() + "\"}";
                                jsonStockSpecsList.Add(jsonSpecs);
                            }

                            // When the item has no detail rows, nothing is written and the reply
                            // body is empty rather than "[]".
                            this.Response.Write("[" + string.Join(",", jsonStockSpecsList.ToArray()) + "]");
                        }

                        this.Response.End();
                        break;

                    case "getItemPrice":
                        // The posted spec code goes through
                        // SecurityHelper.FiltrateSqlInjectionCharacters before it is used for the
                        // price lookup.
                        string priceSpecCode = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters( this.Request.Form["itemSpecCode"] );

                        ChargeItem chargeItemBll = new ChargeItem();
                        decimal itemPrice = chargeItemBll.GetItemPriceBySpec(priceSpecCode);

                        // "F2" always gives two decimals, for example 12.5 is written as "12.50".
                        this.Response.Write(itemPrice.ToString("F2"));
                        this.Response.End();
                        break;
                }

                if (blIsHaveAction)
                {
                    //执行成功
                    string returnInfo = string.Join(",", billNoList.ToArray());
                    // The bill numbers from Add_AutoSplitBill are joined with commas, for example
                    // two bills B1 and B2 give "ok|B1,B2".
                    this.Response.Write("ok|" + returnInfo);
                    this.Response.End();
                    return;
                }
                else
                {
                    // Add starts errorInfo as empty, so an empty message here means no branch
                    // produced one and the unknown-act text is sent instead.
                    if (string.IsNullOrEmpty(errorInfo)) errorInfo = "未知的参数值：act=" + act;
                    this.ResponseError(errorInfo);
                    return;
                }

            }


            #region 页面数据初始化

            if (!this.Page.IsPostBack)
            {
                //加载单据号
                BillNoHelper billnoHelperBll = new BillNoHelper();
                // The number is only shown on the page. Add never reads lblBillNo; the saved bill
                // numbers come back from Add_AutoSplitBill.
                string billNo = billnoHelperBll.GetNewBillNo(this.ShopCode, "2", this.SystemConfig);
                this.lblBillNo.Text = billNo;
            }

            #endregion
        }


        

        
        #region 保存信息

        /// <summary>
        /// Returns true only when every check passes and Add_AutoSplitBill reports success, and
        /// only then is billNoList filled. On false, errorInfo holds the reason. Rule failures
        /// start with "01|". Exceptions are caught in three separate try blocks, each with its own
        /// message prefix, so the text shows whether reading, device checking or saving failed.
        /// </summary>
        private bool Add(out List<string> billNoList, out string errorInfo)
        {
            billNoList = null;
            errorInfo = string.Empty;

            
            OutBillInfo _bizObj = new OutBillInfo();

            #region 获值赋值

            string outClassName;
            string outClassCode;
            string receiverName;
            string receiverCode;
            string remark;

            #endregion

            // This phase parses and checks the posted rows. A bad decimal, a missing total, or a
            // per-row array shorter than the list of names throws here. The catch below turns any
            // of these into a "数据赋值及校验失败" message.
            try
            {
                #region 获值赋值

                outClassName = this.Request.Form["txtOutClass"];
                outClassCode = this.Request.Form["txtOutClass_hiddenValue"];

                receiverName = this.Request.Form["txtTradingObject"];
                receiverCode = this.Request.Form["txtTradingObject_hiddenValue"];

                remark = PRINENOR.Utils.StringHelper.HtmlEncode( this.Request.Form["txtRemark"] );

                string receiverType = "";
                // Code "02" gives the Supplier receiver type and, further down, also requires a
                // receiverCode picked from the list. Every other code gives Other and needs only a
                // receiver name.
                if (outClassCode == "02")
                {
                    receiverType = Core.Enums.StockManage.Product.SupplierType.Supplier.ToString("d");
                }
                else
                {
                    receiverType = Core.Enums.StockManage.Product.SupplierType.Other.ToString("d");
                }

                //no row listed: none of its fields is posted
                string itemType = this.Request.Form["hfItemType"] ?? string.Empty;
                string itemCategory = this.Request.Form["hfItemCategory"] ?? string.Empty;

                string itemName = this.Request.Form["hfItemName"] ?? string.Empty;
                string itemCode = this.Request.Form["hfItemCode"] ?? string.Empty;
                string itemSpecCode = this.Request.Form["hfItemSpecCode"] ?? string.Empty;
                string itemSpecValue = this.Request.Form["hfItemSpecValue"] ?? string.Empty;
                // Unlike the other fields, this one is not defaulted to empty. Leaving it null
                // marks that no device-ID field was posted at all, which selects the else branch
                // of the device check below.
                string itemDeviceIDs = this.Request.Form["hfItemDeviceIDs"];
                string unit = this.Request.Form["hfUnit"] ?? string.Empty;

                string price = this.Request.Form["txtPrice"] ?? string.Empty;
                string quantity = this.Request.Form["txtQuantity"] ?? string.Empty;

                string amount = this.Request.Form["hfAmount"] ?? string.Empty;
                // This value goes to decimal.Parse, so a missing or non-numeric hfTotalAmount
                // throws and the whole save is rejected.
                string totalquantity = this.Request.Form["hfTotalAmount"];

                string[] arry_Item_Type = itemType.Split(',');
                string[] arry_Item_Category = itemCategory.Split(',');

                // Only the names drop empty entries, so the number of non-empty names decides how
                // many rows are read. The other arrays keep empty entries so that they stay
                // aligned by index.
                string[] arry_Item_Name = itemName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] arry_Item_Code = itemCode.Split(',');
                string[] arry_Item_SpecCode = itemSpecCode.Split(',');
                string[] arry_Item_SpecValue = itemSpecValue.Split(',');

                string[] arry_Item_DeviceIDs = null;
                if (!string.IsNullOrEmpty(itemDeviceIDs)) arry_Item_DeviceIDs = itemDeviceIDs.Split(',');

                string[] arry_Unit = unit.Split(',');

                string[] arry_Price = price.Split(',');
                string[] arry_Quantity = quantity.Split(',');

                string[] arry_Amount = amount.Split(',');

                _bizObj.Items = new List<BillItemInfo>();
                BillItemInfo itemModel = null;

                decimal quantityMaster = decimal.Parse(totalquantity);
                decimal quantitySub = 0;

                //查询项目额外基础信息
                List<string> sqlItemCodes = new List<string>();
                // Each code is quoted with its single quotes doubled, for example O'K becomes
                // 'O''K'. One query then fetches the base data for every posted item, which the
                // device-ID checks look up per row.
                for (int i = 0; i < arry_Item_Code.Length; i++)
                {
                    sqlItemCodes.Add("'" + arry_Item_Code[i].Replace("'", "''") + "'");
                }
                string filter = "Item_Code IN(" + string.Join(",", sqlItemCodes.ToArray()) + ")";
                ChargeItem chargeItemBll = new ChargeItem();
                DataTable itemInfoTable = chargeItemBll.GetDataList(filter, "RID ASC");

                for (int i = 0; i < arry_Item_Name.Length; i++)
                {
                    string itemTypeEach = arry_Item_Type[i];
                    string itemCategoryEach = arry_Item_Category[i];

                    string itemNameEach = arry_Item_Name[i];
                    string itemCodeEach_MasterID = arry_Item_Code[i];
                    string itemSpecCodeEach = arry_Item_SpecCode[i];
                    string itemSpecValueEach = arry_Item_SpecValue[i];
                    string unitEach = arry_Unit[i];

                    string priceEach = arry_Price[i];
                    string quantityEach = arry_Quantity[i];

                    string amountEach = arry_Amount[i];

                    

                    itemModel = new BillItemInfo();
                    itemModel.Item_Type = itemTypeEach;
                    itemModel.Item_Category = itemCategoryEach;

                    itemModel.Item_Name = itemNameEach;
                    itemModel.Item_Code = itemCodeEach_MasterID;
                    // The input code is best effort. If conversion throws, Input_Code stays unset
                    // and the row is still saved.
                    try
                    {
                        itemModel.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(itemNameEach);
                    }
                    catch {}
                    itemModel.Item_SpecCode = itemSpecCodeEach;
                    itemModel.Item_Spec = itemSpecValueEach;
                    itemModel.Unit = unitEach;
                    
                    itemModel.Price = decimal.Parse(priceEach);
                    itemModel.Quantity = decimal.Parse(quantityEach);
                    // Amount is always recomputed as price × quantity, for example 2.50 × 4 gives
                    // 10.00. The posted amount is not used for it.
                    itemModel.Amount = itemModel.Price * itemModel.Quantity;

                    // Only a negative price stops the save here. A negative quantity passes, and
                    // the device loop below uses its absolute value.
                    if (itemModel.Price < 0)
                    {
                        errorInfo = "01|" + itemModel.Item_Name + " 的出库价不能为负数!";
                        return false;
                    }

                    //检验项目设备ID是否为空
                    if (arry_Item_DeviceIDs != null)
                    {
                        // Device IDs are separated by '|' within one row and rows are separated by
                        // commas. For example, "D1|D2,,D3" gives row 0 D1 and D2, no IDs for row
                        // 1, and D3 for row 2.
                        string arry_Item_DeviceIDsEach = arry_Item_DeviceIDs[i];

                        string[] arry_Item_DeviceIDsSubEach = null;
                        if (!string.IsNullOrEmpty(arry_Item_DeviceIDsEach))
                        {
                            arry_Item_DeviceIDsSubEach = arry_Item_DeviceIDsEach.Split('|');
                        }
                        else
                        {
                            // A row without device IDs is rejected only when its item is found and
                            // its Is_DeviceID_Enabled value equals YesNo.Yes in numeric form. An
                            // item missing from itemInfoTable passes unchecked.
                            DataRow[] needSave_ItemInfos_ForcheckNotNullDeviceList = itemInfoTable.Select("Item_Code='" + itemCodeEach_MasterID.Replace("'", "''") + "'");

                            if (needSave_ItemInfos_ForcheckNotNullDeviceList != null && needSave_ItemInfos_ForcheckNotNullDeviceList.Length > 0)
                            {
                                string itemIsDeviceIDEnable = needSave_ItemInfos_ForcheckNotNullDeviceList[0]["Is_DeviceID_Enabled"].ToString();

                                if (itemIsDeviceIDEnable == YesNo.Yes.ToString("d"))
                                {
                                    //设备ID不能为空
                                    errorInfo = "01|" + itemNameEach + " 的设备ID不能为空!";
                                    return false;
                                }
                            }
                        }

                        if (arry_Item_DeviceIDsSubEach != null && arry_Item_DeviceIDsSubEach.Length >= 1)
                        {
                            BillItemDeviceIDInfo itemDeviceModel = null;
                            // One device ID is taken for each unit of |Quantity|, and the loop
                            // runs while j < |Quantity|. A quantity of 3 needs 3 IDs, and 2.5 also
                            // takes 3 (j = 0, 1, 2). Fewer IDs throw an index error, which the
                            // outer catch reports, and extra IDs are ignored.
                            for (int j = 0; Math.Abs(itemModel.Quantity) > j; j++)
                            {
                                if (string.IsNullOrEmpty(arry_Item_DeviceIDsSubEach[j]))
                                {
                                    errorInfo = "01|" + itemNameEach + " 的设备ID存在空项（第" + (j + 1).ToString() + "项为空）!";
                                    return false;
                                }

                                itemDeviceModel = new BillItemDeviceIDInfo();
                                itemDeviceModel.DeviceID = arry_Item_DeviceIDsSubEach[j];
                                itemDeviceModel.ItemID = 0;

                                itemModel.DeviceIDs.Add(itemDeviceModel);
                            }
                        }
                    }
                    else
                    {
                        // Same Is_DeviceID_Enabled check for the case where no device-ID field was
                        // posted at all, so every row of an enabled item is rejected.
                        DataRow[] needSave_ItemInfos_ForcheckNotNullDeviceList = itemInfoTable.Select("Item_Code='" + itemCodeEach_MasterID.Replace("'", "''") + "'");

                        if (needSave_ItemInfos_ForcheckNotNullDeviceList != null && needSave_ItemInfos_ForcheckNotNullDeviceList.Length > 0)
                        {
                            string itemIsDeviceIDEnable = needSave_ItemInfos_ForcheckNotNullDeviceList[0]["Is_DeviceID_Enabled"].ToString();

                            if (itemIsDeviceIDEnable == YesNo.Yes.ToString("d"))
                            {
                                //设备ID不能为空
                                errorInfo = "01|" + itemNameEach + " 的设备ID不能为空!";
                                return false;
                            }
                        }

                    }


                    // Adds up the line amounts, which become Bill_Amount.
                    quantitySub = quantitySub + itemModel.Amount;

                    _bizObj.Items.Add(itemModel);
                }

                //校验单据主体
                if (string.IsNullOrEmpty(outClassCode) || outClassCode == "-9999")
                {
                    errorInfo = "01|出库分类不能为空，并且必须从列表中选择!";
                    return false;
                }

                if (outClassCode == "02")
                {
                    if (string.IsNullOrEmpty(receiverCode) || receiverCode == "-9999")
                    {
                        errorInfo = "01|当出库类型为‘返厂出库’时，往来单位不能为空并且必须从列表中选择!";
                        return false;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(receiverName))
                    {
                        errorInfo = "01|往来单位不能为空!";
                        return false;
                    }
                }

                // This also catches a post with no non-empty item names, because then the row loop
                // never runs.
                if (_bizObj.Items.Count == 0)
                {
                    errorInfo = "01|出库商品清单不能为空!";
                    return false;
                }

                _bizObj.In_Bill_No = "";

                _bizObj.Storage_Code = "";
                _bizObj.Storage_Name = "";

                
                _bizObj.Out_Class_Code = outClassCode;
                _bizObj.Out_Class_Name = outClassName;

                _bizObj.Receiver_Code = receiverCode;
                _bizObj.Receiver_Name = receiverName;
                _bizObj.Receiver_Type = receiverType;
                
                // The same employee is recorded as both register and checker, and the bill is
                // created in NewBill status.
                _bizObj.Register_Code = this.EmployeeID;
                _bizObj.Register_Name = this.EmployeeName;
                _bizObj.Register_Date = DateTime.Now;
                _bizObj.Checker_Code = this.EmployeeID;
                _bizObj.Checker_Name = this.EmployeeName;
                _bizObj.Check_Date = DateTime.Now;
                _bizObj.Bill_Amount = quantitySub;
                _bizObj.Print_Count = 0;
                // DateHelper.NULL_DATE marks that the bill has not been printed, matching
                // Print_Count 0.
                _bizObj.Last_Print_Date = DateHelper.NULL_DATE;
                _bizObj.Last_Print_Operator = string.Empty;
                _bizObj.Status = Core.Enums.StockManage.BillStatus.NewBill.ToString("d");
                _bizObj.Remark = remark;

                _bizObj.Shop_Code = this.ShopCode;
                _bizObj.Shop_Name = this.ShopName;

                #endregion
            }
            catch (Exception exc)
            {
                errorInfo = "数据赋值及校验失败：" + exc.Message;
                return false;
            }

            // Second phase: every device ID on every row must exist in StockDeviceID for this shop
            // and item code. An item that has device IDs on the bill but no stock rows is rejected
            // as having an empty list.
            try
            {
                //校验设备ID列表
                foreach (BillItemInfo itemModelLoop in _bizObj.Items)
                {
                    if (itemModelLoop.DeviceIDs != null && itemModelLoop.DeviceIDs.Count > 0)
                    {
                        StockDeviceID stockDeviceIDBll = new StockDeviceID();
                        // This is one query per row that carries device IDs. The item code has its
                        // quotes doubled, and ShopCode is inserted as it stands.
                        DataTable availableDeviceIDTable = stockDeviceIDBll.GetDataList("Shop_Code='" + this.ShopCode + "' AND Item_Code='" + itemModelLoop.Item_Code.Replace("'", "''") + "' ", "RID ASC");
                        if (availableDeviceIDTable != null && availableDeviceIDTable.Rows.Count > 0)
                        {
                            DataRow[] rowCheckArry = null;
                            foreach (BillItemDeviceIDInfo itemDeviceModelLoop in itemModelLoop.DeviceIDs)
                            {
                                rowCheckArry = availableDeviceIDTable.Select("DeviceID='" + itemDeviceModelLoop.DeviceID.Replace("'", "''") + "'");
                                if (rowCheckArry == null || rowCheckArry.Length == 0)
                                {
                                    errorInfo = "01|" + itemModelLoop.Item_Name + " 的设备ID：" + itemDeviceModelLoop.DeviceID + " 无效！";
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            errorInfo = "01|" + itemModelLoop.Item_Name + " 的设备ID清单为空！";
                            return false;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                errorInfo = "业务校验失败：" + exc.Message;
                return false;
            }

            try
            {
                OutBill outStockBllInstance = new OutBill();
                string newBillno = null;
                // Add_AutoSplitBill may store the bill as several bills and returns all of their
                // numbers in billNoList. On failure, its newBillno out value carries the message
                // that is passed back.
                bool rtn = outStockBllInstance.Add_AutoSplitBill(_bizObj, this.SystemConfig, out billNoList, out newBillno);

                if (rtn)
                {
                    return true;
                }
                else
                {
                    errorInfo = newBillno;
                    return false;
                }
            }
            catch (Exception exc)
            {
                errorInfo = "执行处理时发生异常：" + exc.Message;
                return false;
            }
        }
        #endregion

    }
}
