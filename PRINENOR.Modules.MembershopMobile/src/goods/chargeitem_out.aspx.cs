/*
 * Serves a mobile stock-out page and its AJAX calls. Page_Load dispatches on the act query value.
 * With add, it builds an outgoing bill from parallel comma-separated form fields, validates the
 * receiver, items and device IDs, and saves the bill through OutBill.Add_AutoSplitBill. With
 * loadSpecs it returns a JSON array of a stock item's specs with their counts, and with
 * getItemPrice it returns a spec's price. Without act, the first request fills the top-level
 * category repeater and the out-class dropdown, whose values carry the class code and
 * trading-object type that Add later splits apart.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;

namespace PRINENOR.Modules.MembershopMobile.goods
{
    using PRINENOR.BizComponents.CommonEntities.Enums;
    using PRINENOR.BizComponents.SystemBasic.DataInterface;
    using PRINENOR.Modules.Membershop.Core.Business;
    using PRINENOR.Modules.Membershop.Core.Business.Basic;
    using PRINENOR.Modules.Membershop.Core.Business.Goods;
    using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
    using PRINENOR.Modules.Membershop.Core.Enums.StockManage.Product;
    using PRINENOR.Modules.Membershop.Core.Models.Goods;
    using PRINENOR.Modules.MembershopMobile.WebBase;
    using PRINENOR.Utils;

    public partial class chargeitem_out : BasePage_Admin
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            #region 响应AJAX请求：act不为空时
            // A non-empty act marks an AJAX call; every branch below writes its own response and
            // returns, so the page markup is rendered only for plain requests.
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                // 初始化本次操作是否成功的变量
                bool operateSuccess = false;

                // 出库单号清单
                List<string> billNoList = null;

                // 错误消息
                string errorInfo = null;

                switch (act)
                {
                    case "add":
                        // On success billNoList holds the saved bill numbers; on failure errorInfo
                        // holds the message that is sent back below.
                        operateSuccess = Add(out billNoList, out errorInfo);

                        break;

                    case "loadSpecs": //加载商品规格
                        // int.Parse throws on a missing or non-numeric masterStockID, and that
                        // exception is not caught in this method.
                        int masterStockID = int.Parse(Request.Form["masterStockID"]);

                        // 根据库存商品RID获取商品详细规格库存
                        var billItemStockDetailDT = new Stock().GetStockDetailDataList(masterStockID);

                        // With no spec rows nothing is written, so the caller receives an empty
                        // body rather than an empty array.
                        if (billItemStockDetailDT != null && billItemStockDetailDT.Rows.Count > 0)
                        {
                            List<string> jsonList = new List<string>();

                            foreach (DataRow stockRow in billItemStockDetailDT.Rows)
                            {
                                string specCode = stockRow["Item_SpecCode"].ToString();
                                string specValue = stockRow["Item_Spec"].ToString();
                                decimal stockCount = Convert.ToDecimal(stockRow["Stock_Count"]);

                                // Each row becomes one object such as {"specCode":"S1",
                                // "specValue":"Red", "stockCount":"5"}; the count is sent as a
                                // string, not as a number.
                                jsonList.Add("{\"specCode\":\"" + specCode + "\", \"specValue\":\"" + specValue + "\", \"stockCount\":\"" + stockCount.ToString() + "\"}");
                            }

                            Response.Write("[" + string.Join(",", jsonList.ToArray()) + "]");
                        }

                        // Response.End ends the request, so this case never reaches the add-result
                        // handling below.
                        Response.End();

                        break;

                    case "getItemPrice": //获取规格价格

                        string itemSpecCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.Form["itemSpecCode"]);

                        decimal price = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem().GetItemPriceBySpec(itemSpecCode);

                        // F2 always gives two decimals, so 12.5 is sent as 12.50, using the
                        // current culture's decimal separator.
                        Response.Write(price.ToString("F2"));
                        Response.End();

                        break;
                }

                // Only the add case can set operateSuccess, because the other two cases end the
                // request first.
                if (operateSuccess)
                {
                    // The saved bill numbers are joined with commas, so two bills OB1 and OB2 give
                    // the reply ok|OB1,OB2.
                    string returnStr = string.Join(",", billNoList.ToArray());

                    Response.Write("ok|" + returnStr);
                    Response.End();
                    return;
                }

                if (string.IsNullOrEmpty(act))
                {
                    errorInfo = "未知的参数值：act=" + act;
                }

                // Reached for a failed add and for any unrecognized act; in the latter case
                // errorInfo is still null.
                ResponseError(errorInfo);
                return;
            }
            #endregion

            if (!Page.IsPostBack)
            {
                LoadCategories();

                LoadOutClass();
            }
        }

        /// <summary>
        /// 加载顶级商品类别。
        /// </summary>
        private void LoadCategories()
        {
            // The first placeholder closes the quote and the second reopens it: with the Product
            // value P and the Meterials value M this yields P' OR Item_Type='M, which inside
            // Item_Type='...' below becomes Item_Type='P' OR Item_Type='M'.
            string itemTypeStr = string.Format("{0}' OR Item_Type='{1}",
                                               ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.Product).ToString("d"),
                                               ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.Meterials).ToString("d"));

            // Parent_Code='' keeps only top-level categories; only enabled categories of the two
            // item types are listed, ordered by Order_Index.
            string strWhere = string.Format("Status='{0}' AND Parent_Code='' AND (Item_Type='{1}')",
                                            ((int)DictDataStatus.Enabled).ToString("d"), itemTypeStr);

            DataTable dt = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDataList(strWhere, "Order_Index ASC");

            rpCategories.DataSource = dt;
            rpCategories.DataBind();
        }

        private void LoadOutClass()
        {
            // Only classes marked for display and owned either by the member shop or by all owners
            // are offered, in Class_Code order.
            string strWhere =
                string.Format("IS_Show='1' AND (Owner='{0}' OR Owner='{1}')",
                              ((int)InOutClassOwner.Membershop).ToString("d"), ((int)InOutClassOwner.All).ToString("d"));

            DataTable dt = new PRINENOR.Modules.Membershop.Core.Business.Goods.OutClass().GetDataList(strWhere, "Class_Code ASC");

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string classCode = dr["Class_Code"].ToString();
                    string className = dr["Class_Name"].ToString();
                    string tradingObjectType = dr["TradingObject_Type"].ToString(); //出库往来单位类型

                    string dataTextField = className;
                    // The value packs the class code and the trading-object type as code|type. Add
                    // splits it on the pipe and keeps only the code; the receiver type is read
                    // from hfTradingObjectType instead.
                    string dataValueField = classCode + "|" + tradingObjectType;

                    ddlOutClass.Items.Add(new ListItem(dataTextField, dataValueField));
                }
            }
        }

        /// <summary>
        /// 添加出库单。
        /// </summary>
        /// <returns>成功返回True，否则返回False。</returns>
        private bool Add(out List<string> billNoList, out string errorInfo)
        {
            // Both out values are set first, so every early return leaves them defined; billNoList
            // is still null for every failure before the save call.
            billNoList = null;

            errorInfo = string.Empty;

            #region 客户端表单数据赋值

            OutBillInfo billInfo = new OutBillInfo();

            try
            {
                // 出库类别代码、名称
                string outClassName = Request.Form["hfOutClassName"];

                // The dropdown value has the form code|type, as built in LoadOutClass; a missing
                // ddlOutClass field throws and is reported by the catch below.
                string[] outClassInfo = Request.Form["ddlOutClass"].Split('|');
                string outClassCode = outClassInfo[0];

                // 接收人类型和代码（客户、供应/门店）
                string receiverType = Request.Form["hfTradingObjectType"];
                // Supplier, shop and employee receivers are chosen in ddlTradingObject and their
                // names are looked up by code; any other type takes the typed name and the hidden
                // code exactly as posted.
                string receiverCode = string.Empty, receiverName = string.Empty;

                // 供应商代码+名称
                if (receiverType == ((int)TradingObjectType.Supplier).ToString("d"))
                {
                    receiverCode = Request.Form["ddlTradingObject"];
                    // If GetEntity returns null for an unknown code, the dereference throws and
                    // the add fails through the catch below.
                    receiverName = PRINENOR.BizComponents.SystemBasic.DataInterface.Supplier.GetEntity(receiverCode).Supplier_Name;
                }
                else if (receiverType == ((int)TradingObjectType.Membershop).ToString("d")) // 门店代码+名称
                {
                    receiverCode = Request.Form["ddlTradingObject"];
                    receiverName = PRINENOR.BizComponents.SystemBasic.DataInterface.Shop.GetEntity(receiverCode).Shop_Name;
                }
                else if (receiverType == ((int)TradingObjectType.Employee).ToString("d")) // 员工代码+名称
                {
                    receiverCode = Request.Form["ddlTradingObject"];
                    receiverName = PRINENOR.BizComponents.SystemBasic.DataInterface.Employee.GetEntity(receiverCode).Employee_Name;
                }
                else
                {
                    receiverName = Request.Form["txtTradingObject"];

                    // 新增的接收人的代码=手机号码
                    receiverCode = Request.Form["txtTradingObject_hiddenValue"];
                }

                // 备注
                string remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);

                // 商品明细数据
                // 项目类型、项目分类、项目名称、项目代码、项目规格代码、项目规格值、项目设备ID清单、计量单位、单价、数量、金额
                string itemType = Request.Form["hfItemType"];
                string itemCategory = Request.Form["hfItemCategory"];
                string itemName = Request.Form["hfItemName"];
                string itemCode = Request.Form["hfItemCode"];
                string itemSpecCode = Request.Form["hfItemSpecCode"];
                string itemSpecValue = Request.Form["hfItemSpecValue"];
                string deviceIDs = Request.Form["hfItemDeviceIDs"];
                string unit = Request.Form["hfUnit"];
                string price = Request.Form["hfPrice"];
                string quantity = Request.Form["txtQuantity"];
                string amount = Request.Form["hfAmount"];
                string totalAmountOfBillItems = Request.Form["hfTotalAmount"];

                // 将商品明细数据转换为数组
                string[] itemTypes = itemType.Split(','); // 项目类型
                // All these arrays are index-aligned: entry i of each describes the i-th bill
                // item. A field posted with fewer entries than hfItemName makes the loop below
                // throw IndexOutOfRangeException, which is caught as a data error.
                string[] itemCategories = itemCategory.Split(','); // 项目分类
                string[] itemNames = itemName.Split(','); // 项目名称
                string[] itemCodes = itemCode.Split(','); // 项目代码
                string[] itemSpecCodes = itemSpecCode.Split(','); // 项目规格代码
                string[] itemSpecValues = itemSpecValue.Split(','); // 项目规格值
                string[] itemDeviceIDs = null; // 项目设备ID清单
                // Device IDs are optional for the whole bill; when hfItemDeviceIDs is empty, every
                // item is checked against Is_DeviceID_Enabled instead.
                if (!string.IsNullOrEmpty(deviceIDs))
                {
                    itemDeviceIDs = deviceIDs.Split(',');
                }
                string[] units = unit.Split(','); // 计量单位
                string[] itemPrices = price.Split(','); // 项目单价
                string[] quantities = quantity.Split(','); // 项目出库数量
                string[] amounts = amount.Split(','); // 项目明细的总金额

                List<BillItemInfo> billItemInfoList = new List<BillItemInfo>();

                BillItemInfo billItemInfo = null;

                // The parsed total is not kept: a non-numeric hfTotalAmount throws and fails the
                // add, while Bill_Amount is summed from the item amounts.
                decimal.Parse(totalAmountOfBillItems);

                //实际金额 = 0
                decimal totalPayAmount = 0;

                // 循环给明细数据赋值
                List<string> itemCodeStrList = new List<string>();

                // Builds a quoted IN list with apostrophes doubled, e.g. codes A1 and O'K give
                // Item_Code IN('A1','O''K'), so one query fetches every item's base row.
                for (int i = 0; i < itemCodes.Length; i++)
                {
                    itemCodeStrList.Add("'" + itemCodes[i].Replace("'", "''") + "'");
                }

                string strWhere = "Item_Code IN(" + string.Join(",", itemCodeStrList.ToArray()) + ")";

                // 获取明细项目基础属性（判断是否启用设备ID用）
                DataTable dtChargeItem = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem().GetDataList(strWhere, "RID ASC");

                for (int i = 0; i < itemNames.Length; i++)
                {
                    string _itemType = itemTypes[i];
                    string _itemCategory = itemCategories[i];
                    string _itemName = itemNames[i];
                    string _itemCode = itemCodes[i];
                    string _itemSpecCode = itemSpecCodes[i];
                    string _itemSpecValue = itemSpecValues[i];
                    string _unit = units[i];
                    string _itemPrice = itemPrices[i];
                    string _quantity = quantities[i];
                    string _amount = amounts[i];

                    #region 出库单明细

                    billItemInfo = new BillItemInfo();

                    billItemInfo.Item_Type = _itemType;
                    billItemInfo.Item_Category = _itemCategory;
                    billItemInfo.Item_Name = _itemName;
                    billItemInfo.Item_Code = _itemCode;
                    try
                    {
                        // A pinyin conversion failure is swallowed, which leaves Input_Code unset
                        // rather than stopping the bill.
                        billItemInfo.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(_itemName);
                    }
                    catch
                    {
                        ;
                    }

                    billItemInfo.Item_SpecCode = _itemSpecCode;
                    billItemInfo.Item_Spec = _itemSpecValue;

                    billItemInfo.Unit = _unit;

                    // 价格
                    billItemInfo.Price = decimal.Parse(_itemPrice);

                    // 数量和金额
                    billItemInfo.Quantity = decimal.Parse(_quantity);
                    // Amount is recomputed from price and quantity rather than taken from
                    // hfAmount, e.g. 12.50 times 3 gives 37.50; a decimal.Parse failure on either
                    // field reaches the outer catch.
                    billItemInfo.Amount = billItemInfo.Price*billItemInfo.Quantity;

                    // 设备ID数组
                    if (itemDeviceIDs != null)
                    {
                        // When device IDs were posted, entry i belongs to item i and holds that
                        // item's IDs separated by |.
                        string deviceIDStr = itemDeviceIDs[i];
                        string[] itemDeviceIDArr = null;

                        if (!string.IsNullOrEmpty(deviceIDStr))
                        {
                            itemDeviceIDArr = deviceIDStr.Split('|');
                        }
                        else
                        {
                            // 客户端没有输入设备ID，需要验证该商品是否启用了设备ID管理
                            DataRow[] dr = dtChargeItem.Select("Item_Code='" + _itemCode + "'");

                            // An empty entry is accepted only when the item is not device-managed;
                            // an item code that is missing from dtChargeItem also passes.
                            if (dr != null && dr.Length > 0)
                            {
                                // 启用
                                string isDeviceIDEnabled = dr[0]["Is_DeviceID_Enabled"].ToString();

                                if (isDeviceIDEnabled == ((int) YesNo.Yes).ToString("d"))
                                {
                                    errorInfo = @"01|" + _itemName + " 的设备ID不能为空!";
                                    return false;
                                }
                            }
                        }

                        if (itemDeviceIDArr != null && itemDeviceIDArr.Length >= 1)
                        {
                            BillItemDeviceIDInfo itemDeviceInfo = null;

                            // One ID is required per unit, with j compared against the decimal
                            // quantity. Three units posted with D1|D2 fail at j = 2 with the
                            // message for item 3, and a quantity of 2.5 needs three IDs. IDs
                            // beyond the quantity are ignored.
                            for (int j = 0; j < billItemInfo.Quantity; j++)
                            {
                                if (j >= itemDeviceIDArr.Length || string.IsNullOrEmpty(itemDeviceIDArr[j]))
                                {
                                    errorInfo = @"01|" + _itemName + " 的设备ID存在空项（第" + (j + 1).ToString() + "项为空）!";
                                    return false;
                                }

                                itemDeviceInfo = new BillItemDeviceIDInfo();

                                itemDeviceInfo.DeviceID = itemDeviceIDArr[j];
                                itemDeviceInfo.ItemID = 0;

                                billItemInfo.DeviceIDs.Add(itemDeviceInfo);
                            }
                        }
                    }
                    else
                    {
                        // 客户端没有输入设备ID，需要验证该商品是否启用了设备ID管理
                        DataRow[] dr = dtChargeItem.Select("Item_Code='" + _itemCode + "'");

                        // The same device-management check as above, for bills posted without any
                        // device IDs.
                        if (dr != null && dr.Length > 0)
                        {
                            // 启用
                            string isDeviceIDEnabled = dr[0]["Is_DeviceID_Enabled"].ToString();

                            if (isDeviceIDEnabled == ((int) YesNo.Yes).ToString("d"))
                            {
                                errorInfo = @"01|" + _itemName + " 的设备ID不能为空!";
                                return false;
                            }
                        }
                    }

                    #endregion


                    // Running sum of the recomputed amounts; it becomes Bill_Amount.
                    totalPayAmount = totalPayAmount + billItemInfo.Amount;

                    billItemInfoList.Add(billItemInfo);
                }

                // These checks follow the item loop, so item and device errors are reported before
                // a missing receiver.
                if (string.IsNullOrEmpty(receiverName))
                {
                    errorInfo = "01|往来单位不能为空!";
                    return false;
                }

                if (billItemInfoList.Count == 0)
                {
                    errorInfo = "01|出库商品清单不能为空!";
                    return false;
                }

                // 出库单主表信息
                billInfo.In_Bill_No = "";
                billInfo.Storage_Code = "";
                billInfo.Storage_Name = "";

                billInfo.Out_Class_Code = outClassCode;
                billInfo.Out_Class_Name = outClassName;
                billInfo.Receiver_Code = receiverCode;
                billInfo.Receiver_Name = receiverName;
                billInfo.Receiver_Type = receiverType;
                // The current employee is recorded as both register and checker with the current
                // time, and Status is set to Checked, so the bill is stored already checked.
                billInfo.Register_Code = this.EmployeeID;
                billInfo.Register_Name = this.EmployeeName;
                billInfo.Register_Date = DateTime.Now;
                billInfo.Checker_Code = this.EmployeeID;
                billInfo.Checker_Name = this.EmployeeName;
                billInfo.Check_Date = DateTime.Now;
                billInfo.Bill_Amount = totalPayAmount;
                billInfo.Print_Count = 0;
                billInfo.Last_Print_Date = DateHelper.NULL_DATE;
                billInfo.Last_Print_Operator = string.Empty;
                billInfo.Status = ((int)BillStatus.Checked).ToString("d");
                billInfo.Remark = remark;
                // ShopCode also scopes the device-ID lookup below, so the bill and its device
                // checks refer to the same shop.
                billInfo.Shop_Code = ShopCode;
                billInfo.Shop_Name = ShopName;

                // 出库明细清单
                billInfo.Items = billItemInfoList;
            }
            catch (Exception ex)
            {
                // Any parse, index or lookup exception in the block above ends here; unlike the
                // validation messages, it carries no 01| prefix.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #endregion

            #region 根据客户端表单数据和商品信息，校验设备ID清单合法性

            // Second phase: every posted device ID must exist in the StockDeviceID rows for this
            // shop and item. Items without device IDs skip this check.
            try
            {
                foreach (BillItemInfo billItem in billInfo.Items)
                {
                    // 如果启用设备ID，验证设备ID是否有效
                    if (billItem.DeviceIDs != null && billItem.DeviceIDs.Count > 0)
                    {
                        StockDeviceID deviceManager = new StockDeviceID();

                        // 从设备ID管理表中取出该商品固定门店的设备ID信息
                        DataTable deviceIDs =
                            deviceManager.GetDataList("Shop_Code='" + ShopCode + "' AND Item_Code='" + billItem.Item_Code.Replace("'", "''") + "' ", "RID ASC");

                        // With no device rows for this shop and item, none of the posted IDs can
                        // match, so the list is rejected outright.
                        if (deviceIDs != null && deviceIDs.Rows.Count > 0)
                        {
                            DataRow[] existRows = null;

                            foreach (BillItemDeviceIDInfo deviceIDInfo in billItem.DeviceIDs)
                            {
                                // Apostrophes are doubled because DataTable.Select parses the
                                // value inside a quoted expression string.
                                existRows = deviceIDs.Select("DeviceID='" + deviceIDInfo.DeviceID.Replace("'", "''") + "'");

                                if (existRows == null || existRows.Length == 0)
                                {
                                    errorInfo = @"01|" + billItem.Item_Name + " 的设备ID：" + deviceIDInfo.DeviceID + " 无效！";
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            errorInfo = @"01|" + billItem.Item_Name + " 的设备ID清单为空！";
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorInfo = "业务校验失败：" + ex.Message;
                return false;
            }

            #endregion

            #region 添加出库单

            // Add_AutoSplitBill fills billNoList, which Page_Load joins into the ok| reply; when
            // it returns false, its message is passed back without the 01| prefix.
            try
            {
                // 预存储过程提示信息
                string exeNonQueryResultMessage = null;

                // 调用添加操作
                bool ret = new OutBill().Add_AutoSplitBill(billInfo, SystemConfig, out billNoList, out exeNonQueryResultMessage);

                if (ret)
                {
                    return true;
                }

                errorInfo = exeNonQueryResultMessage;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }
    }
}
