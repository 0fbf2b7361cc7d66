/*
 * Enters a stock-in bill of products and materials and answers two AJAX-style actions chosen by
 * the act query value. With act=add, Add reads parallel comma-separated form fields and builds one
 * BillItemInfo per line. It checks specs and device IDs against the charge item rows, then passes
 * the bill to InBill.Add_AutoSplitBill, which returns the bill numbers it created. With
 * act=loadSpecs, an item's specs are written as a JSON array. Without act, the first load checks
 * whether the shop's stock is initialised, adapts the form to an initial stock-in if not, and
 * fills the category repeater and the stock-in class list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage.Product;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem;

namespace PRINENOR.Modules.MembershopMobile.goods
{
    public partial class chargeitem_in : BasePage_Admin
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            #region 将请求转发给AJAX处理方法
            // Any non-empty act value is handled as an AJAX call, and the return at the end skips
            // the normal page setup below. The switch matches case-sensitively because act is not
            // lowered, so "Add" takes the unknown-value path.
            if (!string.IsNullOrEmpty(act))
            {
                bool success = false;
                List<string> billNoList = null;
                string result = null;
                switch (act)
                {
                    case "add":
                        success = Add(out billNoList, out result);
                        break;
                    case "loadSpecs":
                        // The item is looked up by its code and its spec rows are read by the
                        // item's RID. Each row becomes one JSON object, so two specs give a reply
                        // such as [{"specCode":"S1", "specValue":"Red"},{"specCode":"S2",
                        // "specValue":"Blue"}].
                        string itemCode = Request.Form["itemCode"];
                        PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem bllChargeItem = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem();
                        ChargeItemInfo itemInfo = bllChargeItem.GetEntityByItemCode(itemCode);
                        DataTable dt = bllChargeItem.GetSpecDataList(itemInfo.RID);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            List<string> listSpecInfo = new List<string>();
                            foreach (DataRow dr in dt.Rows)
                            {
                                string specCode = dr["Spec_Code"].ToString();
                                string specValue = dr["Spec_Value"].ToString();
                                listSpecInfo.Add("{\"specCode\":\"" + specCode + "\", \"specValue\":\"" + specValue + "\"}");
                            }
                            Response.Write("[" + string.Join(",", listSpecInfo.ToArray()) + "]");
                        }
                        // Response.End ends the request whether or not specs were found. An item
                        // with no specs therefore gets an empty reply, and the code after the
                        // switch is never reached for this action.
                        Response.End();
                        break;
                }

                if (success)
                {
                    // The created bill numbers are joined with commas after "ok|". For example,
                    // two bills B1 and B2 give "ok|B1,B2".
                    string billNo = string.Join(",", billNoList.ToArray());

                    Response.Write("ok|" + billNo);
                    Response.End();
                }
                else
                {
                    // Only an empty error text is replaced. A failing Add that left no message is
                    // therefore also reported as an unknown act value.
                    if (string.IsNullOrEmpty(result)) { result = "未知的参数值：act=" + act; }

                    ResponseError(result);
                }
                return;
            }
            #endregion


            #region 验证是否初始化库存
            // On first load the stock-init status of the current shop decides the form layout.
            // When stock is not yet initialised, the entry is fixed as an initial stock-in from
            // the shop itself. The class list and trading-object list are hidden, the trading
            // object is set to this shop's code and made read-only, and its type is set to
            // Membershop.
            if (!Page.IsPostBack)
            {
                bool isInited = false;
                Stock bll = new Stock();
                bll.CheckStockInitStatus(ShopCode, out isInited);
                stockIsInited = isInited;

                if (!isInited)
                {
                    ddlInClass.Visible = false;
                    lblInitText.Text = "初始入库";
                    ddlTradingObject.Visible = false;
                    txtTradingObject.Text = "本店";
                    txtTradingObject_hiddenValue.Value = ShopCode;
                    txtTradingObject.AddAttributes("readonly", "readonly");
                    hfTradingObjectType.Value = ((int)TradingObjectType.Membershop).ToString("d");
                }
                else { lblInitText.Visible = false; }
            }
            #endregion

            #region 绑定会员项目分类
            if (!Page.IsPostBack)
            {
                LoadCategories();
                LoadInClass();
            }
            #endregion
        }

        /// <summary>
        /// Loads only top-level categories (empty Parent_Code) with Normal status whose item type
        /// is Product or Materials, ordered by Order_Index, into the rpCategories repeater.
        /// </summary>
        private void LoadCategories()
        {
            string sqlCondition = "Status='" + ((int)DictDataStatus.Normal).ToString("d") + "' AND Parent_Code=''"
                                + " AND (Item_Type='" + ((int)ItemType.Product).ToString("d") + "'"
                                + " OR Item_Type='" + ((int)ItemType.Meterials).ToString("d") + "')";
            DataTable dt = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDataList(sqlCondition, "Order_Index ASC");

            rpCategories.DataSource = dt;
            rpCategories.DataBind();
        }

        /// <summary>
        /// Lists the shown stock-in classes owned by Membershop or All. Each option's value packs
        /// the class code and trading-object type as "code|type", so class 02 with type 1 gives
        /// "02|1".
        /// </summary>
        private void LoadInClass()
        {
            string sqlCondition = "IS_Show='1' AND (Owner='" + ((int)InOutClassOwner.Membershop).ToString("d") + "' OR Owner='" + ((int)InOutClassOwner.All).ToString("d") + "')";
            DataTable dt = new PRINENOR.Modules.Membershop.Core.Business.Goods.InClass().GetDataList(sqlCondition, "Class_Code ASC");
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string classCode = dr["Class_Code"].ToString();
                    string className = dr["Class_Name"].ToString();
                    string tradingObjectType = dr["TradingObject_Type"].ToString();

                    string displayName = className;
                    string value = classCode + "|" + tradingObjectType;

                    ddlInClass.Items.Add(new ListItem(displayName, value));
                }
            }
        }

        private bool stockIsInited = false;

        #region -- AJAX 方法 --
        /// <summary>
        /// Returns true only when the bill is stored. On failure, errorInfo holds the message, and
        /// validation messages start with "01|". billNoList is filled only by the final
        /// Add_AutoSplitBill call.
        /// </summary>
        private bool Add(out List<string> billNoList, out string errorInfo)
        {
            billNoList = null;
            errorInfo = string.Empty;

            #region 赋值及正确性校验
            InBillInfo theBill = new InBillInfo();

            try
            {
                #region 基本信息赋值

                #region 入库类型赋值
                string inClassName = Request.Form["hfInClassName"];
                string inClassCode = string.Empty;
                // An empty hfInClassName is taken as the initial stock-in case, which uses class
                // code 01 and the fixed initial-stock name.
                if (string.IsNullOrEmpty(inClassName))
                {
                    inClassName = "初始入库";
                    inClassCode = "01";//01 - 初始库存（系统级）
                }
                else
                {
                    // Only the class code before the "|" is used. The trading-object type is read
                    // separately from hfTradingObjectType.
                    inClassCode = Request.Form["ddlInClass"].Split('|')[0];
                }
                #endregion
                #region 往来单位
                string tradingObjectType = Request.Form["hfTradingObjectType"];
                string tradingObjectName = string.Empty;
                string tradingObjectCode = string.Empty;
                // For supplier, shop and employee types, the code comes from ddlTradingObject and
                // the name is looked up by that code. Any other type takes both name and code from
                // the text box and its hidden value. Exceptions from these lookups reach the outer
                // catch and get the 数据赋值及校验失败 prefix.
                if (tradingObjectType == ((int)TradingObjectType.Supplier).ToString("d"))
                {
                    tradingObjectCode = Request.Form["ddlTradingObject"];
                    tradingObjectName = PRINENOR.BizComponents.SystemBasic.DataInterface.Supplier.GetEntity(tradingObjectCode).Supplier_Name;
                }
                else if (tradingObjectType == ((int)TradingObjectType.Membershop).ToString("d"))
                {
                    tradingObjectCode = Request.Form["ddlTradingObject"];
                    tradingObjectName = BizComponents.SystemBasic.DataInterface.Shop.GetEntity(tradingObjectCode).Shop_Name;
                }
                else if (tradingObjectType == ((int)TradingObjectType.Employee).ToString("d"))
                {
                    tradingObjectCode = Request.Form["ddlTradingObject"];
                    tradingObjectName = PRINENOR.BizComponents.SystemBasic.DataInterface.Employee.GetEntity(tradingObjectCode).Employee_Name;
                }
                else
                {
                    tradingObjectName = Request.Form["txtTradingObject"];
                    tradingObjectCode = Request.Form["txtTradingObject_hiddenValue"];
                }
                #endregion
                #region 备注
                string remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                #endregion

                #region 入库单商品清单
                // Every field below posts one value per bill line, separated by commas. Entry i of
                // each array belongs to the same line, so prices "10,2.5" with quantities "3,4"
                // describe two lines.
                string itemTypes = Request.Form["hfItemType"];
                string itemCategories = Request.Form["hfItemCategory"];
                string itemNames = Request.Form["hfItemName"];
                string itemCodes = Request.Form["hfItemCode"];
                string itemSpecCodes = Request.Form["hfItemSpecCode"];
                string itemSpecValues = Request.Form["hfItemSpecValue"];
                string itemDeviceIDs = Request.Form["hfItemDeviceIDs"];
                string itemUnits = Request.Form["hfUnit"];
                string itemPrices = Request.Form["hfPrice"];
                string itemCounts = Request.Form["txtQuantity"];
                string itemAmounts = Request.Form["hfAmount"];
                string billTotalAmounts = Request.Form["hfTotalAmount"];

                string[] arrItemTypes = itemTypes.Split(',');
                string[] arrItemCategories = itemCategories.Split(',');
                // The loop runs over this array's length and indexes every other array with the
                // same i. Lines stay aligned only while empty names occur after the filled lines.
                string[] arrItemNames = itemNames.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries); //no line added: its fields are posted empty
                string[] arrItemCodes = itemCodes.Split(',');
                string[] arrItemSpecCodes = itemSpecCodes.Split(',');
                string[] arrItemSpecValues = itemSpecValues.Split(',');
                string[] arrItemDeviceIDs = null;
                // With no device-ID field at all, the array stays null. Each line is then checked
                // against Is_DeviceID_Enabled in the else branch further down.
                if (!string.IsNullOrEmpty(itemDeviceIDs))
                {
                    arrItemDeviceIDs = itemDeviceIDs.Split(',');
                }
                string[] arrItemUnits = itemUnits.Split(',');
                string[] arrItemPrices = itemPrices.Split(',');
                string[] arrItemCounts = itemCounts.Split(',');
                string[] arrItemAmounts = itemAmounts.Split(',');


                List<BillItemInfo> items = new List<BillItemInfo>();
                BillItemInfo theItem = null;
                // A total that does not parse as a decimal ends Add through the outer catch. The
                // stored bill amount is summed from the accepted lines in
                // currBillItemAmountCounter instead.
                decimal billTotalAmount = decimal.Parse(billTotalAmounts);
                decimal currBillItemAmountCounter = 0;

                List<string> listItemCodes_inputed = new List<string>();
                // All posted item codes are fetched in one query, with single quotes doubled, so
                // codes A1 and O'B give Item_Code IN('A1','O''B'). Each line is then looked up in
                // dtItem with Select instead of a new query.
                for (int i = 0; i < arrItemCodes.Length; i++)
                {
                    listItemCodes_inputed.Add("'" + arrItemCodes[i].Replace("'", "''") + "'");
                }
                string sqlCondition = "Item_Code IN(" + string.Join(",", listItemCodes_inputed.ToArray()) + ")";
                PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem bllItem = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem();
                DataTable dtItem = bllItem.GetDataList(sqlCondition, "RID ASC");
                ChargeItemSpecInfo theSpec = null;
                for (int i = 0; i < arrItemNames.Length; i++)
                {
                    #region 项目
                    string itemType = arrItemTypes[i];

                    string itemCategory = arrItemCategories[i];

                    string itemName = arrItemNames[i];

                    string itemCode = arrItemCodes[i];

                    string itemSpecCode = arrItemSpecCodes[i];
                    string itemSpecValue = arrItemSpecValues[i];

                    string itemUnit = arrItemUnits[i];

                    string itemPrice = arrItemPrices[i];

                    string itemCount = arrItemCounts[i];

                    string itemAmount = arrItemAmounts[i];
                    #endregion

                    theItem = new BillItemInfo();
                    theItem.Item_Type = itemType;
                    theItem.Item_Category = itemCategory;
                    theItem.Item_Name = itemName;
                    theItem.Item_Code = itemCode;
                    try
                    {
                        // If the pinyin conversion throws, the error is ignored and Input_Code is
                        // left unset.
                        theItem.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(itemName);
                    }
                    catch { }
                    theItem.Item_SpecCode = itemSpecCode;
                    theItem.Item_Spec = itemSpecValue;
                    theItem.Unit = itemUnit;
                    theItem.Price = decimal.Parse(itemPrice);
                    theItem.Quantity = decimal.Parse(itemCount);
                    // The line amount is recomputed from price and quantity, and the posted
                    // hfAmount value is not used here. For example, price 12.5 × quantity 4 gives
                    // 50.
                    theItem.Amount = theItem.Price * theItem.Quantity;

                    #region 验证并显式创建此项目的默认规格，使后续代码无需考虑此项目是否拥有默认规格的情况
                    // A non-service line without a spec code gets a default spec ("---", at the
                    // item's table price) only when the item has no spec rows yet. An item that
                    // already has specs keeps an empty Item_SpecCode. The spec is saved at once,
                    // so it remains even if a later line or the bill itself fails.
                    if (string.IsNullOrEmpty(theItem.Item_SpecCode) && itemType != ((int)ItemType.ServiceItem).ToString("d"))
                    {
                        DataRow[] rows = dtItem.Select("Item_Code='" + itemCode.Replace("'", "''") + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            int itemID = Convert.ToInt32(rows[0]["RID"]);
                            decimal itemPrice2 = Convert.ToDecimal(rows[0]["Price"]);

                            int recCnt = bllItem.GetSpecDataList(itemID).Rows.Count;
                            if (recCnt == 0)
                            {
                                string specCode = GlobalVariables.GetDefaultItemSpecCode(theItem.Item_Code);
                                string specValue = "---";
                                theSpec = new ChargeItemSpecInfo() { ItemID = itemID, Spec_Code = specCode, Spec_Value = specValue, Spec_Price = itemPrice2 };

                                if (!bllItem.AddSpec(theSpec, out errorInfo))
                                {
                                    errorInfo = "01|为" + itemName + "创建默认规格失败!";
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // A non-service line without a spec code whose item code is missing
                            // from dtItem fails the whole bill.
                            errorInfo = "01|" + itemName + "：未能根据项目代码“" + itemCode + "”找到相关数据行!";
                            return false;
                        }
                    }
                    #endregion

                    #region 设备ID赋值
                    // Each line's entry holds its device IDs separated by "|". One ID is taken per
                    // unit of quantity, so quantity 3 with "D1|D2|D3" adds three
                    // BillItemDeviceIDInfo entries. A fractional quantity such as 2.5 also needs
                    // three, because j runs while below it. Fewer IDs than needed throw an index
                    // error, which the outer catch reports.
                    if (arrItemDeviceIDs != null)
                    {
                        string temp = arrItemDeviceIDs[i];
                        string[] tt = null;
                        if (!string.IsNullOrEmpty(temp))
                        {
                            tt = temp.Split('|');
                        }
                        else
                        {
                            // An empty entry is an error only when the item's row marks device IDs
                            // as enabled. If the row is not found, the line passes without IDs.
                            DataRow[] rows = dtItem.Select("Item_Code='" + itemCode.Replace("'", "''") + "'");
                            if (rows != null && rows.Length > 0)
                            {
                                string isEnabled = rows[0]["Is_DeviceID_Enabled"].ToString();
                                if (isEnabled == ((int)YesNo.Yes).ToString("d"))
                                {
                                    errorInfo = "01|" + itemName + " 的设备ID不能为空!";
                                    return false;
                                }
                            }
                        }

                        if (tt != null && tt.Length >= 1)
                        {
                            BillItemDeviceIDInfo theDeviceID = null;
                            for (int j = 0; j < theItem.Quantity; j++)
                            {
                                if (string.IsNullOrEmpty(tt[j]))
                                {
                                    errorInfo = "01|" + itemName + " 的设备ID存在空项（第" + (j + 1).ToString() + "项为空）!";
                                    return false;
                                }

                                theDeviceID = new BillItemDeviceIDInfo();
                                theDeviceID.DeviceID = tt[j];
                                theDeviceID.ItemID = 0;
                                theItem.DeviceIDs.Add(theDeviceID);
                            }
                        }
                    }
                    else
                    {
                        // Without any device-ID field, items that require device IDs are rejected.
                        // All other items pass with no IDs.
                        DataRow[] rows = dtItem.Select("Item_Code='" + itemCode.Replace("'", "''") + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            string isEnabled = rows[0]["Is_DeviceID_Enabled"].ToString();
                            if (isEnabled == ((int)YesNo.Yes).ToString("d"))
                            {
                                errorInfo = "01|" + itemName + " 的设备ID不能为空!";
                                return false;
                            }
                        }
                    }
                    #endregion
                    #region 将SKU和Package加入入库单，将Service里面的SKU加入入库单
                    // Only Product and Materials lines are added to the bill and summed. A service
                    // item rejects the whole bill, and lines of any other type are skipped without
                    // an error.
                    if (itemType == ((int)ItemType.Product).ToString("d")
                            || itemType == ((int)ItemType.Meterials).ToString("d"))
                    {
                        currBillItemAmountCounter += theItem.Amount;
                        items.Add(theItem);
                    }
                    else if (itemType == ((int)ItemType.ServiceItem).ToString("d"))
                    {
                        errorInfo = "01|入库清单中不能包含服务项目[" + itemName + "]!";
                        return false;
                    }
                    #endregion
                }
                #endregion

                #region 单据验证
                // These checks run after the loop, so line errors are reported before an empty
                // trading object or an empty item list.
                if (string.IsNullOrEmpty(tradingObjectName))
                {
                    errorInfo = "01|往来单位不能为空!";
                    return false;
                }
                if (items.Count == 0)
                {
                    errorInfo = "01|入库商品清单不能为空!";
                    return false;
                }
                #endregion

                #region 入库主单赋值
                theBill.Out_Bill_No = "";
                theBill.Invoice_No = "";

                theBill.Storage_Code = "";
                theBill.Storage_Name = "";

                theBill.In_Class_Code = inClassCode;
                theBill.In_Class_Name = inClassName;
                theBill.Supplier_Code = tradingObjectCode;
                theBill.Supplier_Name = tradingObjectName;
                theBill.Supplier_Type = tradingObjectType;

                // The current employee is recorded as both registrar and checker, and the status
                // is set to Checked. The bill is therefore stored as already checked, with no
                // separate check step.
                theBill.Register_Code = EmployeeID;
                theBill.Register_Name = EmployeeName;
                theBill.Register_Date = DateTime.Now;
                theBill.Checker_Code = EmployeeID;
                theBill.Checker_Name = EmployeeName;
                theBill.Check_Date = DateTime.Now;
                // The bill amount is the sum of accepted line amounts. For lines of 50 and 12.5 it
                // is 62.5, whatever hfTotalAmount posted.
                theBill.Bill_Amount = currBillItemAmountCounter;
                theBill.Print_Count = 0;
                theBill.Last_Print_Date = DateHelper.NULL_DATE;
                theBill.Last_Print_Operator = string.Empty;
                theBill.Status = ((int)BillStatus.Checked).ToString("d");
                theBill.Remark = remark;
                theBill.Shop_Code = ShopCode;
                theBill.Shop_Name = ShopName;
                #endregion
                #endregion

                theBill.Items = items;
            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }
            #endregion

            #region 执行处理
            try
            {
                string insertInfo = null;
                // Add_AutoSplitBill receives SystemConfig and returns the created bill numbers
                // through billNoList. When it returns false, its own message is passed on
                // unchanged.
                bool added = new InBill().Add_AutoSplitBill(theBill, SystemConfig, out billNoList, out insertInfo);
                if (added)
                {
                    return true;
                }
                else
                {
                    errorInfo = insertInfo;
                    return false;
                }
            }
            catch (Exception exp)
            {
                // Exceptions thrown while storing the bill get their own prefix, which separates
                // them from the assignment and validation failures above.
                errorInfo = "执行处理时发生异常：" + exp.Message;
                return false;
            }
            #endregion
        }
        #endregion
    }
}
