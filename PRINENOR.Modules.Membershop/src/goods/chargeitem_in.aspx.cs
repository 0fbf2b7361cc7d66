/*
 * Serves a stock-in page and answers its AJAX calls. With no "act" in the query string, the first
 * GET shows a new bill number and sends the user to the initialisation page if shop stock has not
 * been initialised. With act=loadSpecs it returns one item's specs as a JSON array. With act=add
 * it reads the row fields, which are posted as parallel comma-separated lists, and checks each row
 * and the header. It builds one InBillInfo and hands it to InBill.Add_AutoSplitBill. The reply is
 * "ok|" followed by the comma-joined bill numbers, or an error message sent through ResponseError.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.CommonEntities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Payonline.Core.Enums;

namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_in : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // An "act" parameter means an AJAX request: it writes a plain-text reply and returns
            // before any of the page setup below runs.
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                // Stays false for any act value not handled by the switch, so that act falls
                // through to the error branch below.
                bool result = false;
                List<string> billNoList = null;
                string errorInfo = null;

                switch (act)
                {
                    case "add":
                        result = Add(out billNoList, out errorInfo);
                        break;

                    //载入商品规格
                    case "loadSpecs":
                        // The item is resolved by its code first, and its RID is then used to
                        // fetch its spec rows.
                        string itemCode = Request.Form["itemCode"];
                        PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem chargeitem = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem();
                        ChargeItemInfo chargeItemEntity = chargeitem.GetEntityByItemCode(itemCode);
                        DataTable dtSpecs = chargeitem.GetSpecDataList(chargeItemEntity.RID);
                        if (dtSpecs != null && dtSpecs.Rows.Count > 0)
                        {
                            // Each spec row becomes one object with specCode and specValue keys,
                            // e.g. [{"specCode":"S1", "specValue":"Red"}]. When the item has no
                            // specs, nothing is written and the reply is empty.
                            List<string> jsons = new List<string>();
                            foreach (DataRow dr in dtSpecs.Rows)
                            {
                                string specCode = dr["Spec_Code"].ToString();
                                string specValue = dr["Spec_Value"].ToString();
                                jsons.Add("{\"specCode\":\"" + specCode + "\", \"specValue\":\"" + specValue + "\"}");
                            }
                            Response.Write("[" + string.Join(",", jsons.ToArray()) + "]");
                        }
                        // In classic ASP.NET Response.End stops the request here, so the result
                        // check below is never reached for loadSpecs.
                        Response.End();
                        break;
                }

                if (result)
                {
                    // billNoList is filled by Add_AutoSplitBill, which can return several numbers
                    // when the bill is split, e.g. "ok|B001,B002".
                    string billNoListStr = string.Join(",", billNoList.ToArray());
                    Response.Write("ok|" + billNoListStr);
                    Response.End();
                }
                else
                {
                    // A null or empty errorInfo falls back to the unknown-act message. This covers
                    // any unrecognised act, and also a failed add that left no message.
                    if (String.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                return;
            }


            if (!Page.IsPostBack)
            {
                //生成入库单号
                BillNoHelper noGenerator = new BillNoHelper();
                // The new bill number is generated from the shop code, the literal "1" and the
                // system config, and it is only shown in a label.
                string newBillNo = noGenerator.GetNewBillNo(ShopCode, "1", this.SystemConfig);
                this.lblBillNo.Text = newBillNo;


                bool stockInitedStatus = false;
                (new PRINENOR.Modules.Membershop.Core.Business.Goods.Stock()).CheckStockInitStatus(this.ShopCode, out stockInitedStatus);
                if (!stockInitedStatus)
                {
                    this.divActBar.Visible = false;
                    this.txtItemName.Enabled = false;
                    this.lblNote.Text = "商品库存初始化尚未完成，请先完成库存初始化";
                    this.lblNote.ForeColor = System.Drawing.Color.Red;
                    // With endResponse true the redirect ends the request at this point.
                    Response.Redirect("chargeitem_initin_trans.aspx", true);
                }
            }
        }

        /// <summary>
        /// Works in two guarded phases: parsing and validation first, then saving. Each phase turns
        /// exceptions into errorInfo with its own prefix. Checks that fail inside the first phase
        /// return "01|"-prefixed messages. billNoList is set only by the save call.
        /// </summary>
        private bool Add(out List<string> billNoList, out string errorInfo)
        {
            billNoList = null;
            errorInfo = string.Empty;

            InBillInfo infoEntity = new InBillInfo();

            //数据赋值及校验（自定义）
            try
            {
                string txtInClassText = Request.Form["txtInClass"];

                string txtInClassValue = Request.Form["txtInClass_hiddenValue"];

                string txtTradingObjectRaw = Request.Form["txtTradingObject"];
                string txtTradingObjectValue = Request.Form["txtTradingObject_hiddenValue"];
                // The remark is HTML-encoded before it is stored.
                string txtRemark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                string hfTradingObjectType = Request.Form["hfTradingObjectType"];

                //清单列表
                //no row listed: none of its fields is posted
                string itemType_value = Request.Form["hfItemType"] ?? string.Empty;
                // Each list field carries one entry per row, all at the same index. A missing
                // field becomes an empty string, so Split gives one empty element rather than
                // failing.
                string itemCategory_value = Request.Form["hfItemCategory"] ?? string.Empty;
                string itemName_value = Request.Form["hfItemName"] ?? string.Empty;
                string itemCode_value = Request.Form["hfItemCode"] ?? string.Empty;
                string itemSpecCode_value = Request.Form["hfItemSpecCode"] ?? string.Empty;
                string itemSpecValue_value = Request.Form["hfItemSpecValue"] ?? string.Empty;
                // Device IDs are not defaulted. When the field is absent or empty,
                // itemDeviceIDsArray stays null and the second device-ID branch below handles the
                // rows.
                string itemDeviceIDs_value = Request.Form["hfItemDeviceIDs"];
                string unit_value = Request.Form["hfUnit"] ?? string.Empty;
                string txtPrice_value = Request.Form["txtPrice"] ?? string.Empty;
                string txtQuantity_value = Request.Form["txtQuantity"] ?? string.Empty;
                string amount_value = Request.Form["hfAmount"] ?? string.Empty;
                // The total is parsed without a default, so a missing value throws and is reported
                // through the first catch.
                string totalAmount_value = Request.Form["hfTotalAmount"];

                string[] itemTypeArray = itemType_value.Split(',');
                string[] itemCategoryArray = itemCategory_value.Split(',');
                // Only this split drops empty entries, and its length sets the row count for the
                // loop below. For example, hfItemName "A,B" gives two rows, and every other array
                // is read at the same index.
                string[] itemNameArray = itemName_value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] itemCodeArray = itemCode_value.Split(',');
                string[] itemSpecCodeArray = itemSpecCode_value.Split(',');
                string[] itemSpecValueArray = itemSpecValue_value.Split(',');
                string[] itemDeviceIDsArray = null;
                if (!string.IsNullOrEmpty(itemDeviceIDs_value))
                {
                    itemDeviceIDsArray = itemDeviceIDs_value.Split(',');
                }

                string[] unitArray = unit_value.Split(',');
                string[] priceArray = txtPrice_value.Split(',');
                string[] quantityArray = txtQuantity_value.Split(',');
                string[] amountArray = amount_value.Split(',');

                List<BillItemInfo> billItemList = new List<BillItemInfo>();
                BillItemInfo billItemEntity = null;

                decimal accountBalance = decimal.Parse(totalAmount_value);
                decimal subAmount = 0;

                //首先取得项目实体信息
                List<string> quotedItemCodeArray = new List<string>();
                // Each code is quoted and its single quotes doubled, e.g. O'K becomes 'O''K'. All
                // listed items are then loaded with one IN query, and each row looks up its own
                // item in dtItems.
                for (int i = 0; i < itemCodeArray.Length; i++)
                {
                    quotedItemCodeArray.Add("'" + itemCodeArray[i].Replace("'", "''") + "'");
                }
                string itemWhere = "Item_Code IN(" + string.Join(",", quotedItemCodeArray.ToArray()) + ")";
                PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem bllCI = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem();
                DataTable dtItems = bllCI.GetDataList(itemWhere, "RID ASC");

                ChargeItemSpecInfo defaultSpecEntity = null;

                for (int i = 0; i < itemNameArray.Length; i++)
                {
                    string itemType = itemTypeArray[i];
                    string itemCategory = itemCategoryArray[i];
                    string itemName = itemNameArray[i];
                    string itemCode = itemCodeArray[i];
                    string itemSpecCode = itemSpecCodeArray[i];
                    string itemSpecValue = itemSpecValueArray[i];
                    string unit = unitArray[i];
                    string price = priceArray[i];
                    string quantity = quantityArray[i];
                    string amount = amountArray[i];

                    // A new entity is created for each row. Only rows that pass every check are
                    // added to billItemList.
                    billItemEntity = new BillItemInfo();
                    billItemEntity.Item_Type = itemType;
                    billItemEntity.Item_Category = itemCategory;

                    billItemEntity.Item_Name = itemName;
                    billItemEntity.Item_Code = itemCode;
                    try
                    {
                        // A pinyin-conversion failure is ignored, and Input_Code keeps its
                        // default.
                        billItemEntity.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(itemName);
                    }
                    catch { }
                    billItemEntity.Item_SpecCode = itemSpecCode;
                    billItemEntity.Item_Spec = itemSpecValue;

                    billItemEntity.Unit = unit;
                    billItemEntity.Price = decimal.Parse(price);
                    // Non-numeric price or quantity throws, and the outer catch reports it. The
                    // row amount is recomputed from price times quantity, e.g. 2.5 × 4 = 10, and
                    // the posted hfAmount value is not used for it.
                    billItemEntity.Quantity = decimal.Parse(quantity);

                    //计算当前项目金额
                    billItemEntity.Amount = billItemEntity.Price * billItemEntity.Quantity;

                    //判断价格是否为负数
                    if (billItemEntity.Price < 0)
                    {
                        errorInfo = "01|" + billItemEntity.Item_Name + " 的入库价不能为负数!";
                        return false;
                    }

                    //判断该项目是否启用了规格列表
                    //	- 如果没有启用规格，则根据项目编码自动添加一个默认规格
                    if (string.IsNullOrEmpty(billItemEntity.Item_SpecCode) && itemType != ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem).ToString("d"))
                    {
                        // This applies only to rows with no spec code that are not service items.
                        // The item's row must exist in dtItems, or the request fails.
                        DataRow[] ri_dr_all = dtItems.Select("Item_Code='" + itemCode + "'");

                        if (ri_dr_all != null && ri_dr_all.Length > 0)
                        {

                            int itemID = Convert.ToInt32(ri_dr_all[0]["RID"]);
                            decimal itemPrice = Convert.ToDecimal(ri_dr_all[0]["Price"]);
                            // Counts the item's stored specs. A default spec is created only when
                            // the item has none at all.
                            int specCount = bllCI.GetSpecDataList(itemID).Rows.Count;
                            if (specCount == 0)
                            {
                                // The default spec takes its code from the item code, the value
                                // "---" and the item's own price.
                                string defaultSpecCode = GlobalVariables.GetDefaultItemSpecCode(billItemEntity.Item_Code);
                                string defaultSpecValue = "---";
                                defaultSpecEntity = new ChargeItemSpecInfo
                                {
                                    ItemID = itemID,
                                    Spec_Code = defaultSpecCode,
                                    Spec_Value = defaultSpecValue,
                                    Spec_Price = itemPrice
                                };
                                // AddSpec may set errorInfo, but a failure replaces that with this
                                // page's own message.
                                bool result_createDefaultSpec = bllCI.AddSpec(defaultSpecEntity, out errorInfo);
                                if (!result_createDefaultSpec)
                                {
                                    errorInfo = "01|为" + itemName + "创建默认规格失败!";
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            errorInfo = "01|" + itemName + "：未能根据项目编码“" + itemCode + "”找到相关数据行!";
                            return false;
                        }
                    }

                    //相应项目的启用了“设备ID”功能，则需要保存设备ID数组
                    if (itemDeviceIDsArray != null)
                    {
                        // The device-ID list is comma-separated by row, and the IDs within one row
                        // are separated by '|', e.g. "D1|D2" for a quantity of 2.
                        string currDeviceIDs = itemDeviceIDsArray[i];
                        string[] currDeviceIDsArray = null;
                        if (!string.IsNullOrEmpty(currDeviceIDs))
                        {
                            currDeviceIDsArray = currDeviceIDs.Split('|');

                        }
                        else
                        {
                            // An empty device-ID entry is rejected only if the item's
                            // Is_DeviceID_Enabled column equals the numeric string for YesNo.Yes.
                            // Otherwise the row is accepted with no device IDs.
                            DataRow[] ri_dr_all = dtItems.Select("Item_Code='" + itemCode + "'");

                            if (ri_dr_all != null && ri_dr_all.Length > 0)
                            {
                                string tempIsDeviceIDEnabled = ri_dr_all[0]["Is_DeviceID_Enabled"].ToString();
                                if (tempIsDeviceIDEnabled == ((int)YesNo.Yes).ToString("d"))
                                {
                                    errorInfo = "01|" + itemName + " 的设备ID不能为空!";
                                    return false;
                                }
                            }
                        }

                        if (currDeviceIDsArray != null && currDeviceIDsArray.Length >= 1)
                        {
                            BillItemDeviceIDInfo deviceIDEntity = null;
                            // One device record is read for each unit of the absolute quantity.
                            // Because the bound is a decimal, a quantity of -3 reads three IDs and
                            // 2.5 reads three (j = 0, 1, 2).
                            for (int j = 0; j < Math.Abs(billItemEntity.Quantity); j++)
                            {
                                if (string.IsNullOrEmpty(currDeviceIDsArray[j]))
                                {
                                    errorInfo = "01|" + itemName + " 的设备ID存在空项（第" + (j + 1).ToString() + "项为空）!";
                                    return false;
                                }

                                deviceIDEntity = new BillItemDeviceIDInfo();
                                deviceIDEntity.DeviceID = currDeviceIDsArray[j];
                                deviceIDEntity.ItemID = 0;

                                billItemEntity.DeviceIDs.Add(deviceIDEntity);
                            }
                        }
                    }
                    else
                    {
                        //因为页面上未发送设备ID的数据，那么需要后台判断所有发生该业务的项目中是否含有需要设备ID的项目
                        DataRow[] ri_dr_all = dtItems.Select("Item_Code='" + itemCode + "'");

                        if (ri_dr_all != null && ri_dr_all.Length > 0)
                        {
                            string tempIsDeviceIDEnabled = ri_dr_all[0]["Is_DeviceID_Enabled"].ToString();
                            if (tempIsDeviceIDEnabled == ((int)YesNo.Yes).ToString("d"))
                            {
                                errorInfo = "01|" + itemName + " 的设备ID不能为空!";
                                return false;
                            }
                        }
                    }

                    //只保存库存类计费项目
                    if (itemType == ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.Product).ToString("d") || itemType == ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.Meterials).ToString("d"))
                    {
                        // Only Product and Meterials rows are kept and summed into subAmount.
                        // Service items are rejected below, and a row of any other type is neither
                        // kept nor counted.
                        subAmount += billItemEntity.Amount;
                        billItemList.Add(billItemEntity);
                    }
                    else if (itemType == ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem).ToString("d"))
                    {
                        errorInfo = "01|入库清单中不能包含服务项目[" + itemName + "]!";
                        return false;
                    }
                }

                //判断入库分类是否为空
                if (string.IsNullOrEmpty(txtInClassValue) || txtInClassValue == "-9999")
                {
                    // The header checks run only after every row has passed. An empty value and
                    // the value "-9999" both count as no selection.
                    errorInfo = "01|入库分类不能为空，并且必须从列表中选择!";
                    return false;
                }

                //如果选择了“采购入库”，则必须选择往来单位
                if (txtInClassValue == "02")
                {
                    // For in-class "02" the trading object must come from the list as a hidden
                    // value. For other classes, typed text alone is enough.
                    if (string.IsNullOrEmpty(txtTradingObjectValue) || txtTradingObjectValue == "-9999")
                    {
                        errorInfo = "01|当入库类型为‘采购入库’时，往来单位不能为空并且必须从列表中选择!";
                        return false;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(txtTradingObjectRaw))
                    {
                        errorInfo = "01|往来单位不能为空!";
                        return false;
                    }
                }

                //判断入库商品数量
                if (billItemList.Count == 0)
                {
                    // This list is also empty when every posted row had a type that is neither
                    // stocked nor a service.
                    errorInfo = "01|入库商品清单不能为空!";
                    return false;
                }

                //构建实体
                infoEntity.Out_Bill_No = "";
                // Storage fields are left blank. The bill is created already in Checked status,
                // with the current employee recorded as both registrant and checker, at the
                // current time.
                infoEntity.Invoice_No = "";
                infoEntity.Storage_Code = "";
                infoEntity.Storage_Name = "";
                infoEntity.In_Class_Code = txtInClassValue;
                infoEntity.In_Class_Name = txtInClassText;
                infoEntity.Supplier_Code = txtTradingObjectValue;
                infoEntity.Supplier_Name = txtTradingObjectRaw;
                infoEntity.Supplier_Type = hfTradingObjectType;
                infoEntity.Register_Code = base.EmployeeID;
                infoEntity.Register_Name = base.EmployeeName;
                infoEntity.Register_Date = DateTime.Now;
                infoEntity.Checker_Code = base.EmployeeID;
                infoEntity.Checker_Name = base.EmployeeName;
                infoEntity.Check_Date = DateTime.Now;
                // The bill amount is the sum of the kept rows only, not the posted hfTotalAmount.
                infoEntity.Bill_Amount = subAmount;
                infoEntity.Print_Count = 0;
                infoEntity.Last_Print_Date = DateHelper.NULL_DATE;
                infoEntity.Last_Print_Operator = string.Empty;
                infoEntity.Status = ((int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.BillStatus.Checked).ToString("d");
                infoEntity.Remark = txtRemark;
                infoEntity.Shop_Code = base.ShopCode;
                infoEntity.Shop_Name = base.ShopName;

                infoEntity.Items = billItemList;
            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }

            //数据处理（自定义）
            try
            {
                string autoCreateBillNo_String = null;
                InBill inBill = new InBill();
                // The save may split the entity into several bills and returns all their numbers
                // in billNoList. On failure, the string out parameter holds the message, which
                // becomes errorInfo.
                bool execResult = inBill.Add_AutoSplitBill(infoEntity, this.SystemConfig, out billNoList, out autoCreateBillNo_String);
                if (execResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = autoCreateBillNo_String;
                    return false;
                }
            }
            catch (Exception exp)
            {
                // Exceptions during saving carry this prefix instead of "01|".
                errorInfo = "执行处理时发生异常：" + exp.Message;
                return false;
            }
        }
    }
}
