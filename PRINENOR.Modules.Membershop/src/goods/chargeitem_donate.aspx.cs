/*
 * Records a gift (donation) bill for charge items and answers the page's background requests.
 * Page_Load reads the "act" query value. "add" runs Add and replies "ok|" plus the new bill
 * number, or sends an error through ResponseError. "loadSpecs" writes a JSON array of spec
 * code/value pairs for one item code. With no action, the first load fills the donate-type list
 * and a default expiry date. Add fills the shared donateInfo field: it finds the customer for the
 * donate type, turns the posted comma-separated line fields into donation lines, checks device IDs
 * against the shop's stock, then saves through ChargeItemDonate.Add.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Controls;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using System.Globalization;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using CustomerType = PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType;
using BillStatus = PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus;
using BillType = PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType;
using ItemType = PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType;

namespace PRINENOR.Modules.Membershop.goods
{
    /// <summary>
    /// 页面赠送单：赠送礼品新增操作。
    /// </summary>
    /// <remarks>
    /// 页面赠送单为赠送礼品单
    /// 赠送类型分为：会员、计次消费单、储值支付单。
    /// </remarks>
    public partial class chargeitem_donate : BasePage_Edit
    {
        /// <summary>
        /// Bill being built for the current request; Add fills it step by step and then passes the
        /// whole object to donate.Add.
        /// </summary>
        public ChargeItemDonateInfo donateInfo = new ChargeItemDonateInfo();
        /// <summary>
        /// Business object that saves the bill; Add replaces it with a new instance before it is
        /// used.
        /// </summary>
        ChargeItemDonate donate = new ChargeItemDonate();

        /// <summary>
        /// 页面装载。
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
           

            // A non-empty act marks a background request whose reply is plain text, not the page;
            // without it the normal page is rendered.
            string action = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(action))
            {//非保存操作
                bool isSuccess = false;
                string bizNo = null;//保存操作后返回的注册单号
                string errorInfo = null;
                switch (action)
                {
                    case "add":
                        {//添加操作
                            // Add reports every validation or save failure by returning false and
                            // setting errorInfo, so the branch below picks the reply.
                            isSuccess = Add(out bizNo, out errorInfo);
                        } break;
                    case "loadSpecs":
                        {//加载特征值
                            string itemCode = Request.Form["itemCode"];
                            PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem itemCharge = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem();
                            // Specs are fetched by the item's RID, so the posted item code is
                            // first resolved to its charge item record.
                            PRINENOR.BizComponents.SystemBasic.Entities.Models.ChargeItemInfo chargeItemInfo = itemCharge.GetEntityByItemCode(itemCode);
                            DataTable speclist = itemCharge.GetSpecDataList(chargeItemInfo.RID);
                            if (speclist != null && speclist.Rows.Count > 0)
                            {
                                List<string> jsonlist = new List<string>();
                                foreach (DataRow dr in speclist.Rows)
                                {
                                    string specCode = dr["Spec_Code"].ToString();
                                    string specValue = dr["Spec_Value"].ToString();
                                    // Each row becomes a JSON object built by string
                                    // concatenation, with the values inserted as they are; a row
                                    // with Spec_Code A1 and Spec_Value Red gives {"specCode":"A1",
                                    // "specValue":"Red"}.
                                    jsonlist.Add("{\"specCode\":\"" + specCode + "\", \"specValue\":\"" + specValue + "\"}");
                                }
                                Response.Write("[" + string.Join(",", jsonlist.ToArray()) + "]");
                            }

                            // The response ends here, so the success and error handling after the
                            // switch never runs for loadSpecs; when the item has no spec rows the
                            // body is empty.
                            Response.End();
                        } break;
                }

                if (isSuccess)
                {//如果添加操作成功。
                    // The client reads the part after "ok|" as the bill number that donate.Add
                    // produced.
                    Response.Write("ok|" + bizNo);
                    Response.End();
                    return;
                }
                else
                {
                    // Only an unknown act leaves errorInfo null, because Add always assigns it;
                    // the reply then names the act value that was received.
                    if (string.IsNullOrEmpty(errorInfo))
                        errorInfo = "未知的参数值：act=" + action;

                    ResponseError(errorInfo);
                }

                // Stops action requests here so that the first-load setup below does not run for
                // them.
                return;
            }

            if (!Page.IsPostBack)
            {
                LoadDonateTypeItems();
                // The default expiry is today plus six months, written as yyyy-MM-dd with the
                // invariant culture. This is the format named in Add's date error message.
                this.txtExpireDate.Text = DateTime.Today.AddMonths(6).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                
            }
        }

        /// <summary>
        /// 初始化赠送类型清单。
        /// </summary>
        public void LoadDonateTypeItems()
        {
            // Every value of the enum becomes one list entry: its text comes from the converter,
            // and its value is the number as a string.
            System.Array arrEnumValues = System.Enum.GetValues(typeof(ChargeItemDonateType));
            ListItem listItem;
            
            // The entry values are decimal strings, which matches how Add compares Donate_Type
            // with ((int)X).ToString("d").
            foreach (int intDonateType in arrEnumValues)
            {
                //先从枚举转换为字符串，再从字符串转换为中文名，解决枚举转换问题，枚举直接转中文名字不可以，
                listItem = new ListItem(ChargeItemDonateTypeConverter.Convert_Value_ToText(intDonateType.ToString()), intDonateType.ToString());
                ddlDonateType.Items.Add(listItem);
            }

        }

        /// <summary>
        /// 执行添加操作。
        /// </summary>
        private bool Add(out string bizNo, out string errorInfo)
        {
            // Both outputs start empty, so every early return hands back defined values.
            bizNo = string.Empty;
            errorInfo = string.Empty;
            donate = new ChargeItemDonate();

            //数据赋值及校验
            try
            {
                // Donate_Type holds the numeric string posted by the dropdown. Each comparison
                // below renders the enum's integer in the same decimal form.
                donateInfo.Donate_Type = Request.Form["ddlDonateType"];
                donateInfo.Donate_BizNo = Request.Form["txtBizNo"];
                if (donateInfo.Donate_Type == ((int)ChargeItemDonateType.FreeDonate).ToString("d"))
                {//如果是会员赠送
                    // Free donations take the member straight from hidden fields posted by the
                    // page, and the customer is always typed as a member.
                    donateInfo.MemberID = Request.Form["hfMemberID"];
                    donateInfo.CardNo = Request.Form["hfCardNo"];
                    donateInfo.MobileNo = Request.Form["hfMobileNo"];
                    donateInfo.Name = Request.Form["hfMemberName"];
                    donateInfo.Customer_Type = ((int)CustomerType.Member).ToString("d");
                }
                else if (donateInfo.Donate_Type == ((int)ChargeItemDonateType.ChargeDonate).ToString("d"))
                {//如果是储值充值单
                    // The wallet charge bill must exist (non-zero RID), must not be canceled and
                    // must not be a CX bill. Only then are its member details copied, with the
                    // customer forced to Member.
                    WalletChargeInfo walletChargeInfo = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge().GetEntityByBizNo(donateInfo.Donate_BizNo);
                    if (walletChargeInfo == null || walletChargeInfo.RID == 0)
                    {
                        errorInfo = "01|该单号不存在！";
                        return false;
                    }
                    if (walletChargeInfo.Bill_Status == ((int)BillStatus.Canceled).ToString("d"))
                    {
                        errorInfo = "01|该单号对应的业务记录已经撤销，不能使用该单号赠送礼品！";
                        return false;
                    }
                    if (walletChargeInfo.Bill_Type == ((int)BillType.CXBill).ToString("d"))
                    {
                        errorInfo = "01|该单号对应的业务记录为冲销单，不能使用该单号赠送礼品！";
                        return false;
                    }
                    donateInfo.MemberID = walletChargeInfo.MemberID;
                    donateInfo.CardNo = walletChargeInfo.CardNo;
                    donateInfo.MobileNo = walletChargeInfo.MobileNo;
                    donateInfo.Name = walletChargeInfo.Name;
                    donateInfo.Customer_Type = ((int)CustomerType.Member).ToString("d");
                }
                else if (donateInfo.Donate_Type == ((int)ChargeItemDonateType.ConsumeDonate).ToString("d"))
                {//如果是消费单
                    // The charge book bill goes through the same three checks, using Book_ID for
                    // existence. Here the customer type is copied from the bill instead of being
                    // forced to Member.
                    ChargeBookMasterInfo chargeBookMasterInfo = new ChargeBookMaster().GetEntityByBizNo(donateInfo.Donate_BizNo);
                    if (chargeBookMasterInfo == null || chargeBookMasterInfo.Book_ID == 0)
                    {
                        errorInfo = "01|该单号不存在！";
                        return false;
                    }
                    if (chargeBookMasterInfo.Bill_Status == ((int)BillStatus.Canceled).ToString("d"))
                    {
                        errorInfo = "01|该单号对应的业务记录已经撤销，不能使用该单号赠送礼品！";
                        return false;
                    }
                    if (chargeBookMasterInfo.Bill_Type == ((int)BillType.CXBill).ToString("d"))
                    {
                        errorInfo = "01|该单号对应的业务记录为冲销单，不能使用该单号赠送礼品！";
                        return false;
                    }
                    donateInfo.MemberID = chargeBookMasterInfo.MemberID;
                    donateInfo.CardNo = chargeBookMasterInfo.CardNo;
                    donateInfo.MobileNo = chargeBookMasterInfo.MobileNo;
                    donateInfo.Name = chargeBookMasterInfo.Name;
                    donateInfo.Customer_Type = chargeBookMasterInfo.Customer_Type;
                }
                // The expiry date is checked before any line is parsed, because each line calls
                // DateTime.Parse on this text and would throw on an empty or malformed value.
                string txtExpireDate = Request.Form["txtExpireDate"];
                if (string.IsNullOrEmpty(txtExpireDate))
                {
                    errorInfo = "01|[过期时间]该项不能为空!";
                    return false;
                }
                if (!DataValidator.IsDateTime(txtExpireDate))
                {
                    errorInfo = "01|[过期时间]格式不正确，正确格式应为：yyyy-MM-dd!";
                    return false;
                }
                #region 获取明细数据
                //遍历赋值USID明细集
                //no item picked: none of its fields is posted
                string itemTypes =Request.Form["hfItemType"] ?? string.Empty;
                string itemCategorys = Request.Form["hfItemCategory"] ?? string.Empty;
                string itemNames = Request.Form["hfItemName"] ?? string.Empty;
                string itemCodes = Request.Form["hfItemCode"] ?? string.Empty;
                string specCodes = Request.Form["hfItemSpecCode"] ?? string.Empty;
                string specValues = Request.Form["hfItemSpecValue"] ?? string.Empty;
                // Device IDs have no empty default: null or empty means no device IDs were posted
                // at all, which the check below turns into a null array.
                string itemDeviceids = Request.Form["hfItemDeviceIDs"];

                string units = Request.Form["hfUnit"] ?? string.Empty;
                string prices = Request.Form["hfPrice"] ?? string.Empty;
                string quantitys= Request.Form["txtQuantity"] ?? string.Empty;
                string amounts = Request.Form["hfAmount"] ?? string.Empty;

                // The posted fields are parallel lists with one comma-separated entry per line,
                // and every array is read with the same index i.
                var arry_itemTypes = itemTypes.Split(',');
                var arry_itemCategorys = itemCategorys.Split(',');
                // Only names drop empty entries, and the line count comes from this array. When
                // nothing is posted the other arrays hold one empty string each, but this one is
                // empty, so no line is built and the later empty-list check rejects the bill.
                var arry_itemNames = itemNames.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                var arry_itemCodes = itemCodes.Split(',');
                var arry_specCodes = specCodes.Split(',');
                var arry_specValues = specValues.Split(',');
                string[] arry_itemDeviceids = null;//商品的所有设备ID
                if(!string.IsNullOrEmpty(itemDeviceids))
                    arry_itemDeviceids = itemDeviceids.Split(',');
                var arry_units = units.Split(',');
                var arry_prices = prices.Split(',');
                var arry_quantitys = quantitys.Split(',');
                var arry_amounts = amounts.Split(',');

                List<ChargeItemDonateItemInfo> donateItems = new List<ChargeItemDonateItemInfo>();



               
                ChargeItemDonateItemInfo info = null;

                //查询出明细中所有的收费项目
                List<string> itemCodeList = new List<string>();
                // Each code is quoted for the IN list, with single quotes doubled; O'Neil becomes
                // 'O''Neil'. With no codes posted, the filter is Item_Code IN('').
                for (int i = 0; i < arry_itemCodes.Length; i++)
                {
                    itemCodeList.Add("'" + arry_itemCodes[i].Replace("'", "''") + "'");
                }
                string whereExpression = "Item_Code IN(" + string.Join(",", itemCodeList.ToArray()) + ")";
                // This item table is used only to read Is_DeviceID_Enabled for product lines that
                // arrive without device IDs.
                DataTable dt_Item = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem().GetDataList(whereExpression, "RID ASC");


                for (int i = 0; i < arry_itemNames.Length; i++)
                {
                    var item_type = arry_itemTypes[i];
                    var item_category = arry_itemCategorys[i];
                    var item_name = arry_itemNames[i];
                    var item_code = arry_itemCodes[i];
                    var item_speccode = arry_specCodes[i];
                    var item_spec = arry_specValues[i];
                    var item_unit = arry_units[i];
                    var item_price = arry_prices[i];
                    var item_quantity = arry_quantitys[i];
                    var item_amount = arry_amounts[i];

                    info = new ChargeItemDonateItemInfo();
                    info.Item_Type = item_type;
                    info.Item_Category = item_category;
                    info.Item_Name = item_name;
                    info.Item_Code = item_code;
                    info.Item_SpecCode = item_speccode;
                    info.Item_Spec = item_spec;
                    info.Unit = item_unit;
                    // decimal.Parse throws on text that is not a number. The exception falls to
                    // the outer catch and becomes the reply message.
                    info.Price = decimal.Parse(item_price);
                    info.Quantity = decimal.Parse(item_quantity);
                    info.Amount = decimal.Parse(item_amount);
                    info.Expire_Date = DateTime.Parse(txtExpireDate);

                    // Negative quantity or price is rejected by throwing, so it reaches the same
                    // catch as parse errors, not an "01|" message.
                    if (info.Quantity < 0)
                    {
                        throw new Exception("数量不能为负数！");
                    }
                    if (info.Price < 0)
                    {
                        throw new Exception("单价不能为负数！");
                    }

                    // Only products get device-ID handling; every other item type is added to the
                    // list as it is.
                    if (info.Item_Type == ((int)ItemType.Product).ToString("d"))
                    {//如果是商品
                        if (arry_itemDeviceids != null)
                        {//如果传输的设备ID集不为空，则使用传输过来所有的设备ID集
                            string allItemDeviceids = arry_itemDeviceids[i];//获取该商品的所有设备ID
                            string[] groupDeviceids = null;
                            if (!string.IsNullOrEmpty(allItemDeviceids))
                                groupDeviceids = allItemDeviceids.Split('|');//设备ID用'|'分隔
                            else
                            {
                                // A product line without device IDs is an error only when its item
                                // record has Is_DeviceID_Enabled set to Yes.
                                DataRow[] drs = dt_Item.Select("Item_Code='" + item_code + "'");
                                if (drs != null && drs.Length > 0)
                                {
                                    string is_DeviceID_Enabled = drs[0]["Is_DeviceID_Enabled"].ToString();
                                    if (is_DeviceID_Enabled == ((int)YesNo.Yes).ToString("d"))
                                    {
                                        errorInfo = "01|" + item_name + " 的设备ID不能为空!";
                                        return false;
                                    }
                                }
                            }

                            if (groupDeviceids != null && groupDeviceids.Length >= 1)
                            {//如果设备ID不为空
                                BillItemDeviceIDInfo deviceidinfo = null;
                                // One device ID is read per unit of quantity. j is compared with
                                // the decimal quantity, so a quantity of 2 reads entries 0 and 1,
                                // and 2.5 reads entries 0, 1 and 2.
                                for (int j = 0; j < info.Quantity; j++)
                                {//检查该商品所有填入的设备ID项是否为空
                                    if (string.IsNullOrEmpty(groupDeviceids[j]))
                                    {
                                        errorInfo = "01|" + item_name + " 的设备ID存在空项（第" + (j + 1).ToString() + "项为空）!";
                                        return false;//跳出验证
                                    }

                                    deviceidinfo = new BillItemDeviceIDInfo();
                                    deviceidinfo.DeviceID = groupDeviceids[j];
                                    deviceidinfo.ItemID = 0;
                                    info.DeviceIDs.Add(deviceidinfo);
                                }

                            }
                        }
                        else
                        {//如果设备ID为空，则需要根据商品档案的信息来判断设备ID是否为空，如果为空则返回错误
                            // The same Is_DeviceID_Enabled rule applies when no device-ID field
                            // was posted for any line.
                            DataRow[] drs = dt_Item.Select("Item_Code='" + item_code + "'");
                            if (drs != null && drs.Length > 0)
                            {
                                string is_DeviceID_Enabled = drs[0]["Is_DeviceID_Enabled"].ToString();
                                if (is_DeviceID_Enabled == ((int)YesNo.Yes).ToString("d"))
                                {
                                    errorInfo = "01|" + item_name + " 的设备ID不能为空!";
                                    return false;
                                }
                            }

                        }

                    }
                    donateItems.Add(info);
                }
                donateInfo.DonateItems = donateItems;
                #endregion


                //订单基本信息
                donateInfo.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                donateInfo.Bill_Type = ((int)BillType.NormalBill).ToString("d");
                //赠送礼品不涉及冲销
                donateInfo.BCX_BizNo = "";
                donateInfo.CX_BizNo = "";
                //商品出库单单号
                //赠送礼品不涉及库存
                donateInfo.Stock_Bill_No = "";

                //订单的其它基本信息。
                donateInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);
               
                // The operator and the shop come from the logged-in page context, not from the
                // form.
                donateInfo.Operate_Date = DateTime.Now;
                donateInfo.Operator_Code = this.EmployeeID;
                donateInfo.Operator_Name = this.EmployeeName;
                donateInfo.Shop_Code = this.ShopCode;
                donateInfo.Shop_Name = this.ShopName;

                //以下数据校验
                if (string.IsNullOrEmpty(donateInfo.Donate_Type))
                {
                    errorInfo = "01|[赠送类型]该项不能为空!";
                    return false;
                }

                // A free donation needs both a member name and a member ID from the hidden fields.
                if (donateInfo.Donate_Type == ((int)ChargeItemDonateType.FreeDonate).ToString("d"))
                {//如果是会员赠送
                    if (string.IsNullOrEmpty(donateInfo.Name))
                    {
                        errorInfo = "01|[会员姓名]该项不能为空!";
                        return false;
                    }

                    if (string.IsNullOrEmpty(donateInfo.MemberID))
                    {
                        errorInfo = "01|[会员ID]该项不能为空!";
                        return false;
                    }
                }
                else if (donateInfo.Donate_Type == ((int)ChargeItemDonateType.ConsumeDonate).ToString("d") || donateInfo.Donate_Type == ((int)ChargeItemDonateType.ChargeDonate).ToString("d"))
                {//如果是计次消费单、储值支付单
                    // For bill-based types, the bill number must be present and a member ID must
                    // have been copied from that bill.
                    if (donateInfo.Donate_BizNo == "")
                    {
                        errorInfo = "01|业务单号不能为空!";
                        return false;
                    }
                    if (donateInfo.MemberID == "")
                    {
                        errorInfo = "01|未能根据业务单号" + donateInfo.BizNo + "获取到会员信息!";
                        return false;
                    }

                }
                // The bill must have at least one line; this is where the case with no item names
                // posted ends up.
                if (donateInfo.DonateItems.Count == 0)
                {
                    errorInfo = "赠送礼品清单不能为空！";
                    return false;
                }
                //注意:如果该项要可以修改的，则一定要看看修改模块相应的代码是否要修改。
            }
            catch (Exception e)
            {
                // Exceptions from parsing and from the negative-value throws are reported here
                // with a prefix instead of "01|".
                errorInfo = "数据赋值及校验失败：" + e.Message;
                return false;
            }

            #region 数据业务检查

            try
            {
                // Every line that is not a service and carries device IDs must have each of those
                // IDs in the stock device table, for this shop and this item code.
                foreach (ChargeItemDonateItemInfo item in donateInfo.DonateItems)
                {
                    if (item.Item_Type != ((int)ItemType.ServiceItem).ToString("d"))
                    {//如果不是服务
                        if (item.DeviceIDs != null && item.DeviceIDs.Count > 0)
                        {//检查商品的设备ID是否有效
                            StockDeviceID stock = new StockDeviceID();
                            // Shop code and item code are quoted with single quotes doubled, and a
                            // null value becomes an empty string before quoting.
                            DataTable dt = stock.GetDataList("Shop_Code='" + (this.ShopCode ?? string.Empty).Replace("'", "''") + "' AND Item_Code='" + (item.Item_Code ?? string.Empty).Replace("'", "''") + "' ", "RID ASC");//获取该商品的门店的设备ID数据
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                DataRow[] drs = null;
                                foreach (BillItemDeviceIDInfo deviceid in item.DeviceIDs)
                                {
                                    drs = dt.Select("DeviceID='" + deviceid.DeviceID.Replace("'", "''") + "'");
                                    if (drs == null || drs.Length == 0)
                                    {
                                        errorInfo = "01|" + item.Item_Name + " 的设备ID：" + deviceid.DeviceID + " 无效！";
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                // If this shop has no stock device rows at all for the item, the
                                // whole item's device IDs are rejected.
                                errorInfo = "01|" + item.Item_Name + " 的设备ID无效或库存中不存在该设备ID！";
                                return false;
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                errorInfo = "业务校验失败：" + e.Message;
                return false;
            }

            #endregion
            #region 执行添加
            try
            {
                string bizkey = null;
                // On success donate.Add fills bizNo. On failure the bizkey output is used as the
                // error text returned to the client.
                bool isSuccess = donate.Add(donateInfo, this.SystemConfig, out bizNo, out bizkey);
                if (isSuccess)
                {//如果添加操作成功。
                    return true;
                }
                else
                {
                    errorInfo = bizkey;//如果该方法返回失败，则把业务KEY定义为报错信息
                    return false;
                }
            }
            catch (Exception e)
            {
                errorInfo = "执行添加时发生异常：" + e.Message;
                return false;
            }
            #endregion
        }

    }
}
