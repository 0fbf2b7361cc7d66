/*
 * Registers a shop's opening stock as stock-in bills and marks stock initialisation as finished. A
 * request with an act query value is handled as a script call that writes a plain-text reply and
 * stops. The call "add" turns the posted item rows into one InBillInfo and stores it, "loadSpecs"
 * returns an item's specs as JSON, and "fininshInit" calls Stock.FinishStockInit for the shop. A
 * normal first visit shows a new bill number and hides the actions once the stock check reports
 * initialisation done. Add reads the rows from parallel comma-separated form fields, checks each
 * row, may create a default spec, and hands the bill to InBill.Add_AutoSplitBill.
 */
using System;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.Modules.Membershop.WebBase;

using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage.Product;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.goods
{
    /// <summary>
    /// 商品库存初始入库登记页面
    /// </summary>
    public partial class chargeitem_initin : BasePage_Edit
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Any non-empty act value takes the script-call path below, which returns before the
            // first-visit setup, so such a request never runs that setup.
            string action = Request.QueryString["act"];
            //客户端提交请求的处理
            if (!string.IsNullOrEmpty(action))
            {
                bool success = false;
                List<string> billNoList = null;
                string errorInfo = null;
                switch (action)
                {
                    //添加
                    case "add":
                        // On success Add has filled billNoList, which goes back comma-joined after
                        // "ok|". On failure the switch falls through to the shared error reply,
                        // which carries Add's message.
                        success = Add(out billNoList, out errorInfo);
                        if (success)
                        {
                            string strBillNoList = string.Join(",", billNoList.ToArray());
                            Response.Write("ok|" + strBillNoList);
                            Response.End();
                            return;
                        }
                        break;

                    //加载某商品的所有规格
                    case "loadSpecs":
                        // itemCode is read from the posted form, not the query string. Each spec
                        // row becomes one object with specCode and specValue, joined by string
                        // concatenation, so two specs give a reply shaped like [{...},{...}].
                        string itemCode = Request.Form["itemCode"];
                        ChargeItem bllItem = new ChargeItem();
                        ChargeItemInfo item = bllItem.GetEntityByItemCode(itemCode);
                        System.Data.DataTable specs = bllItem.GetSpecDataList(item.RID);
                        if (specs != null && specs.Rows.Count > 0)
                        {
                            List<string> specCodeAndSpecValueList = new List<string>();
                            foreach (System.Data.DataRow specRow in specs.Rows)
                            {
                                string specCode = specRow["Spec_Code"].ToString();
                                string specValue = specRow["Spec_Value"].ToString();
                                specCodeAndSpecValueList.Add("{\"specCode\":\"" + specCode + "\", \"specValue\":\"" + specValue + "\"}");
                            }
                            Response.Write("[" + string.Join(",", specCodeAndSpecValueList.ToArray()) + "]");
                        }
                        // When the item has no specs nothing is written, so the reply body is
                        // empty. Response.End stops the request here in both cases.
                        Response.End();
                        break;
                        
                    //完成初始化
                    case "fininshInit":
                        // FinishInit sets errorInfo when it fails. When it succeeds, the shared
                        // reply below sends ResponseOk.
                        success = FinishInit(out errorInfo);
                        break;
                }

                //返回处理结果
                if (success)
                {
                    base.ResponseOk();
                }
                else
                {
                    // An act value that matches no case leaves success false and errorInfo null,
                    // so the reply names the unrecognised act value.
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + action;
                    }
                    base.ResponseError(errorInfo);
                }
                return;
            }

            //首次加载时的处理
            if (!Page.IsPostBack)
            {
                var stockPileBillBLL = new BillNoHelper();
                // This number is only shown on the page. Add sets no bill number on the model, and
                // the numbers in its "ok|" reply come back from Add_AutoSplitBill.
                string newBillNo = stockPileBillBLL.GetNewBillNo(base.ShopCode, "1", base.SystemConfig);
                this.lblBillNo.Text = newBillNo;

                bool isInitStatus = false;
                var stockBLL = new Stock();
                // When CheckStockInitStatus reports the shop's initialisation as done, the action
                // bar is hidden and item entry is disabled, so no more opening stock can be
                // entered from this page.
                stockBLL.CheckStockInitStatus(base.ShopCode, out isInitStatus);
                if (isInitStatus)
                {
                    divActBar.Visible = false;
                    txtItemName.Enabled = false;
                    lblNote.Text = "商品库存初始化已完成";
                    lblNote.ForeColor = System.Drawing.Color.Red;
                }                
            }
        }

        #region 添加记录...

        /// <summary>
        /// 添加记录
        /// </summary>
        private bool Add(out List<string> billNoList, out string errorInfo)
        {
            // Both outputs are set first so that every return path leaves them defined. billNoList
            // stays null unless the store succeeds.
            billNoList = null;
            errorInfo = string.Empty;
            
            //组装入库数据信息....
            InBillInfo model = new InBillInfo();

            string remark, checkerID, checkerName
                , itemTypeStr
                , itemCategoryStr
                , itemNameStr
                , itemCodeStr
                 , itemSpecCodeStr
                 , itemSpecValueStr
                , itemDeviceIDsStr
                 , unitStr
                , priceStr
                , quantityStr
                , amountStr;
            string[] itemTypeList
                , itemCategoryList
                , itemNameList
                , itemCodeList
                , itemSpecCodeList
                , itemSpecValueList
                , itemDeviceIDsList
                , unitList
                , priceList
                , quantityList
                , amountList;
            try
            {
                checkerID = base.EmployeeID;
                checkerName = base.EmployeeName;

                // Opening stock always uses class code "01" with the shop itself as supplier. None
                // of these values comes from the form.
                string inClassCode = "01"
                        , inClassName = "初始入库"
                        , supplierCode = ""
                        , supplierName = "本店";

                // The remark is HTML-encoded before it is stored on the bill.
                remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);

                string receiverType = TradingObjectType.Self.ToString("d");

                //no row listed: none of its fields is posted
                itemTypeStr = Request.Form["hfItemType"] ?? string.Empty;
                itemCategoryStr = Request.Form["hfItemCategory"] ?? string.Empty;
                itemNameStr = Request.Form["hfItemName"] ?? string.Empty;
                itemCodeStr = Request.Form["hfItemCode"] ?? string.Empty;
                itemSpecCodeStr = Request.Form["hfItemSpecCode"] ?? string.Empty;
                itemSpecValueStr = Request.Form["hfItemSpecValue"] ?? string.Empty;
                // Unlike the other fields, the device-ID field stays null when it is absent. That
                // selects the branch below that only checks whether an item requires device IDs.
                itemDeviceIDsStr = Request.Form["hfItemDeviceIDs"];
                unitStr = Request.Form["hfUnit"] ?? string.Empty;
                priceStr = Request.Form["txtPrice"] ?? string.Empty;
                quantityStr = Request.Form["txtQuantity"] ?? string.Empty;
                amountStr = Request.Form["hfAmount"] ?? string.Empty;
                // The posted total is parsed below, and a missing or malformed value throws into
                // the catch that reports an assignment and validation failure. The bill amount
                // itself is summed again from the rows.
                string totalAmountStr = Request.Form["hfTotalAmount"];
                itemTypeList = itemTypeStr.Split(',');
                itemCategoryList = itemCategoryStr.Split(',');
                // Only the name list drops empty entries, and its length sets the number of rows.
                // Every other list is read at the same position, so all fields must list the rows
                // in the same order, and an index beyond a shorter list throws into the outer
                // catch.
                itemNameList = itemNameStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                itemCodeList = itemCodeStr.Split(',');
                itemSpecCodeList = itemSpecCodeStr.Split(',');
                itemSpecValueList = itemSpecValueStr.Split(',');
                itemDeviceIDsList = null;
                if (!string.IsNullOrEmpty(itemDeviceIDsStr))
                {
                    itemDeviceIDsList = itemDeviceIDsStr.Split(',');
                }
                unitList = unitStr.Split(',');
                priceList = priceStr.Split(',');
                quantityList = quantityStr.Split(',');
                amountList = amountStr.Split(',');
                List<BillItemInfo> itemList = new List<BillItemInfo>();
                BillItemInfo item = null;
                //总入库成本
                decimal totalAmount = decimal.Parse(totalAmountStr);
                decimal tempTotalAmount = 0.00M;

                #region 查找出所有项目的信息，以做后续补充判断处理过程...

                List<string> itemCodeCollect = new List<string>();
                for (int i = 0; i < itemCodeList.Length; i++)
                {
                    // Each code is quoted with its single quotes doubled, so codes A01 and B'2
                    // give Item_Code IN('A01','B''2'). One query then loads every listed item for
                    // the checks in the loop.
                    itemCodeCollect.Add("'" + itemCodeList[i].Replace("'", "''") + "'");
                }
                string itemCodes = "Item_Code IN(" + string.Join(",", itemCodeCollect.ToArray()) + ")";
                ChargeItem bllItem = new ChargeItem();
                System.Data.DataTable itemDt = bllItem.GetDataList(itemCodes, "RID ASC");

                #endregion...

                ChargeItemSpecInfo newSpec = null;
                for (int i = 0; i < itemNameList.Length; i++)
                {
                    string itemType = itemTypeList[i];
                    string itemCategory = itemCategoryList[i];
                    string itemName = itemNameList[i];
                    string itemCode = itemCodeList[i];
                    string itemSpecCode = itemSpecCodeList[i];
                    string unit = unitList[i];
                    string price = priceList[i];
                    string quantity = quantityList[i];
                    string amount = amountList[i];

                    // Amount is computed as price times quantity rather than taken from the posted
                    // amount: a price of 2.50 and a quantity of 4 give 10.00. A value that is not
                    // a decimal throws into the outer catch.
                    item = new BillItemInfo()
                        {
                            Item_Type = itemType,
                            Item_Category = itemCategory,
                            Item_Name = itemName,
                            Item_Code = itemCode,
                            Item_SpecCode = itemSpecCode,
                            Item_Spec = itemSpecValueList[i],
                            Unit = unit,
                            Price = decimal.Parse(price),
                            Quantity = decimal.Parse(quantity),
                            Amount = decimal.Parse(price) * decimal.Parse(quantity)
                        };
                    try
                    {
                        // If the pinyin input code cannot be built, the error is ignored and
                        // Input_Code is left unset.
                        item.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(itemName);
                    }
                    catch
                    {
                    }

                    // A negative price rejects the whole bill. Zero is accepted, and quantity gets
                    // no sign check here.
                    if (item.Price < 0.0M)
                    {
                        errorInfo = "01|" + item.Item_Name + " 的入库价不能为负数!";
                        return false;
                    }

                    #region  为不存在规格的项目添加默认的空值ID（否则将无法添加入库数据）...
                    else if (string.IsNullOrEmpty(item.Item_SpecCode) && itemType != ItemType.ServiceItem.ToString("d"))
                    {
                        // A goods row without a spec code needs its item in the loaded table. An
                        // item code missing from it fails the whole bill.
                        System.Data.DataRow[] rws = itemDt.Select("Item_Code='" + itemCode + "'");
                        if (rws != null && rws.Length > 0)
                        {
                            int itemId = Convert.ToInt32(rws[0]["RID"]);
                            decimal itemLinePrice = Convert.ToDecimal(rws[0]["Price"]);
                            // Only an item with no specs at all gets a default spec. If it already
                            // has specs, the row keeps its empty spec code.
                            int rdCnt = bllItem.GetSpecDataList(itemId).Rows.Count;
                            if (rdCnt == 0)
                            {
                                // The default spec takes its code from GlobalVariables, the value
                                // "---" and the item's own price. It is stored right away, before
                                // the remaining rows and the bill checks are done.
                                string itemDefaultSpecCode = GlobalVariables.GetDefaultItemSpecCode(item.Item_Code);
                                string itemDefaultSpecValue = "---";
                                newSpec = new ChargeItemSpecInfo()
                                    {
                                        ItemID = itemId,
                                        Spec_Code = itemDefaultSpecCode,
                                        Spec_Value = itemDefaultSpecValue,
                                        Spec_Price = itemLinePrice
                                    };
                                bool result = bllItem.AddSpec(newSpec, out errorInfo);
                                if (!result)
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
                    #endregion

                    #region 设备ID相关的处理...

                    if (itemDeviceIDsList != null)
                    {
                        string itemDeviceIds = itemDeviceIDsList[i];
                        string[] itemDeviceIdList = null;
                        if (!string.IsNullOrEmpty(itemDeviceIds))
                        {
                            // A row's device IDs are separated by '|', because commas already
                            // separate the rows.
                            itemDeviceIdList = itemDeviceIds.Split('|');
                        }
                        else
                        {
                            // An empty entry is an error only when the item's Is_DeviceID_Enabled
                            // equals the Yes code. Otherwise the row goes on without device IDs.
                            System.Data.DataRow[] rws = itemDt.Select("Item_Code='" + itemCode + "'");
                            if (rws != null && rws.Length > 0)
                            {
                                string isDeviceIDEnabled = rws[0]["Is_DeviceID_Enabled"].ToString();
                                if (isDeviceIDEnabled == YesNo.Yes.ToString("d"))
                                {
                                    //如果设备ID为空，而设备ID又是必须的话，则给出出错提示
                                    errorInfo = "01|" + itemName + " 的设备ID不能为空!";
                                    return false;
                                }
                            }
                        }
                        if (itemDeviceIdList != null && itemDeviceIdList.Length>=1)
                        {
                            BillItemDeviceIDInfo itemDeviceID = null;
                            // One device ID is taken for each unit of the absolute quantity, while
                            // j stays below it. Quantity 3 with "A|B|C" takes all three IDs, and
                            // quantity 2.5 also takes three. Fewer IDs than that throws into the
                            // outer catch, and extra IDs are ignored.
                            for (int j = 0; j < Math.Abs(item.Quantity); j++)
                            {
                                if (string.IsNullOrEmpty(itemDeviceIdList[j]))
                                {
                                    errorInfo = "01|" + itemName + " 的设备ID存在空项（第" + (j + 1).ToString() + "项为空）!";
                                    return false;
                                }
                                itemDeviceID = new BillItemDeviceIDInfo();
                                itemDeviceID.DeviceID = itemDeviceIdList[j];
                                itemDeviceID.ItemID = 0;
                                item.DeviceIDs.Add(itemDeviceID);
                            }
                        }
                    }
                    else
                    {
                        // When no device-ID field is posted at all, any item that requires device
                        // IDs fails the whole bill.
                        System.Data.DataRow[] rws = itemDt.Select("Item_Code='" + itemCode + "'");
                        if (rws != null && rws.Length > 0)
                        {
                            string isDeviceIDEnabled = rws[0]["Is_DeviceID_Enabled"].ToString();
                            if (isDeviceIDEnabled == YesNo.Yes.ToString("d"))
                            {
                                //如果设备ID为空，而设备ID又是必须的话，则给出出错提示
                                errorInfo = "01|" + itemName + " 的设备ID不能为空!";
                                return false;
                            }
                        }
                    }
                    #endregion

                    //商品项目
                    if (itemType == ItemType.Meterials.ToString("d") || itemType == ItemType.Product.ToString("d"))
                    {
                        // Only materials and products enter the bill, and their amounts are summed
                        // for Bill_Amount. A type code that is none of these and not a service
                        // item is left out without an error.
                        tempTotalAmount += item.Amount;
                        itemList.Add(item);
                    }
                    //服务项目
                    else if (itemType == ItemType.ServiceItem.ToString("d"))
                    {
                        // A service item anywhere in the list rejects the whole bill, even after
                        // earlier rows have already created default specs.
                        errorInfo = "01|入库清单中不能包含服务项目[" + itemName + "]!";
                        return false;
                    }
                }

                #region 检查等相关的处理...

                //检查入库类型
                if (string.IsNullOrEmpty(inClassCode) || inClassCode=="-9999")
                {
                    // With the fixed class code "01", this check does not fire and the purchase
                    // branch for code "02" is not taken. The supplier name check then sees the
                    // fixed shop name.
                    errorInfo = "01|入库分类不能为空，并且必须从列表中选择!";
                    return false;
                }

                //如果是采购入库类型
                if (inClassCode == "02")
                {
                    //检查供货单位是否为空
                    if (string.IsNullOrEmpty(supplierCode)||supplierCode=="-9999")
                    {
                        errorInfo = "01|当入库类型为‘采购入库’时，供货对象不能为空并且必须从列表中选择!";
                        return false;
                    }
                }
                else
                {
                    //检查供货单位是否为空
                    if (string.IsNullOrEmpty(supplierName))
                    {
                        errorInfo = "01|供货对象不能为空!";
                        return false;
                    }
                }
                //检查入库清单是否为空
                if (itemList.Count == 0)
                {
                    // The list is empty when no names were posted or when every row had a type
                    // code that is not handled.
                    errorInfo = "01|入库商品清单不能为空!";
                    return false;
                }

                #endregion

                //入库单据信息组装...
                model.Out_Bill_No = "";
                model.Invoice_No = "";
                model.Storage_Code = "";
                model.Storage_Name = "";
                model.In_Class_Code = inClassCode;
                model.In_Class_Name = inClassName;
                model.Supplier_Code = supplierCode;
                model.Supplier_Name = supplierName;
                model.Supplier_Type = receiverType;
                model.Register_Code = checkerID;
                model.Register_Name = checkerName;
                // Registration and check both use the current employee and the current time, and
                // the status is Checked, so the bill is stored as already checked.
                model.Register_Date = DateTime.Now;
                model.Checker_Code = checkerID;
                model.Checker_Name = checkerName;
                model.Check_Date = DateTime.Now;
                // Bill_Amount is the sum of the computed line amounts, not the posted total.
                model.Bill_Amount = tempTotalAmount;
                model.Print_Count = 0;
                // A new bill starts with a print count of 0 and DateHelper.NULL_DATE as its last
                // print date.
                model.Last_Print_Date = DateHelper.NULL_DATE;
                model.Status = BillStatus.Checked.ToString("d");
                model.Remark = remark;
                model.Shop_Code = base.ShopCode;
                model.Shop_Name = base.ShopName;
                model.Items = itemList;
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #region 数据写入处理...
            try
            {
                string addError = null;
                // Add_AutoSplitBill returns the stored bill numbers in billNoList. When it reports
                // failure, its own message is passed on unchanged.
                bool result = new InBill().Add_AutoSplitBill(model, base.SystemConfig, out billNoList, out addError);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = addError;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }

        #endregion

        #region 完成初始化（FinishInit）...

        /// <summary>
        /// 完成初始化（FinishInit）
        /// </summary>
        /// <param name="errorInfo">错误提示信息</param>
        /// <returns>返回是否处理成功</returns>
        private bool FinishInit(out string errorInfo)
        {
            errorInfo = string.Empty;
            try
            {
                Stock stockBLL = new Stock();
                // FinishStockInit is called for the current shop only. A false result and an
                // exception both become the error text that Page_Load sends back.
                bool success = stockBLL.FinishStockInit(base.ShopCode);
                if (!success)
                {
                    errorInfo = "更新初始化完成标记失败！";
                    return false;
                }
                //操作成功，返回成功标记，请查客户端脚本
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "操作失败：" + ex.Message;
                return false;
            }
        }

        #endregion
    }
}
