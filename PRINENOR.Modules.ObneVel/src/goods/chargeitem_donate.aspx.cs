/*
 * Records a gift of goods or services to a member. A request whose query string carries act=add
 * reads the posted form, builds a DonateInfo with its member details and item rows, and checks it.
 * It then passes it to Donate.Add and writes either "ok|" plus the new business number or an error
 * through base.ResponseError. Any other request builds the form instead: it fills the donate-type
 * list from the enum and wires the item-name box to one of two lookup sources, picked by the
 * stock-management setting. Member details come from hidden fields for a free gift, or from an
 * existing wallet-charge or consume bill looked up by business number.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Controls;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;

namespace PRINENOR.Modules.ObneVel.goods
{
    public partial class chargeitem_donate : PRINENOR.Modules.ObneVel.WebBase.BasePage_Edit
    {
        #region 变量
        /// <summary>
        /// Add fills this field step by step and hands it whole to Donate.Add. Because it is a
        /// field, a failed Add can leave it partly filled for the rest of the request.
        /// </summary>
        public DonateInfo donateInfo = new DonateInfo();

        /// <summary>
        /// Add replaces this with a new instance before use, so this initial object is never the
        /// one that saves.
        /// </summary>
        private Donate donate = new Donate();
        #endregion

        #region 页面事件响应
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            //------------------- 
            string act = Request.QueryString["act"];
            // A non-empty act makes the request a command call that writes a plain-text reply.
            // ToLower makes "ADD" and "add" equivalent.
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();

                bool isSuccess = false;
                string newBizNo = null;
                string errorInfo = null;

                // Only "add" is handled. Any other act leaves isSuccess false and errorInfo null,
                // and that null is what reaches ResponseError.
                switch (act)
                {
                    case "add":
                        isSuccess = Add(out newBizNo, out errorInfo);
                        break;
                }

                if (isSuccess)
                {
                    // The reply is "ok", a pipe, then the number that Donate.Add returned through
                    // bizNo. Response.End stops the page there.
                    Response.Write("ok" + "|" + newBizNo);
                    Response.End();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    { errorInfo = "未知的参数值：act=" + act; } base.ResponseError(errorInfo);
                }
                // Returning here keeps command calls from running the form setup below.
                return;
            }
            //------------------- 
            if (!Page.IsPostBack)
            {
                // Runs only when the page is not posted back, so the options are added once per
                // fresh load.
                LoadDonateTypeItems();

                //设置联想型输入框的数据源
                if (base.SystemConfig.BizConfigInfo.ChargeItem_Apply_StockManage)
                {
                    //带库存管理的商品项目，获取有期初库存的商品项目
                    txtItemName.AddAttributes("onfocus", "JTongSmartDropDownList_OnfocusHandler(this, '../smartdropdownlist_datasrc/get_chargeitems_with_stock.aspx',true,true,450,180);");
                }
                else
                { txtItemName.AddAttributes("onfocus", "JTongSmartDropDownList_OnfocusHandler(this, '../smartdropdownlist_datasrc/get_chargeitems.aspx',true,true,500,180);"); }
            }
        }

        #endregion

        #region 加载数据
        /// <summary>
        /// 加载赠送类型清单
        /// </summary>
        public void LoadDonateTypeItems()
        {
            // Each enum value becomes one option whose value is the number as a string. The posted
            // ddlDonateType therefore matches the ToString("d") comparisons in Add.
            Array vals = Enum.GetValues(typeof(Core.Enums.ChargeItemDonateType));
            ListItem li;
            // Iterating the enum Array as int unboxes each value, which works because the enum
            // values convert to int here.
            foreach (int val in vals)
            {
                li = new ListItem(Core.Enums.ChargeItemDonateTypeConverter.Convert_Value_ToText(val.ToString()), val.ToString());
                this.ddlDonateType.Items.Add(li);
            }
        }
        #endregion

        #region 添加
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="bizNo"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string bizNo, out string errorInfo)
        {
            // Both out values are set first so every early return leaves them defined. bizNo stays
            // empty on any failure.
            bizNo = string.Empty;
            errorInfo = string.Empty;
            //检查试用版限制功能
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1" || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "2")//试用版
            {
                // Rejects soft levels "1" and "2" before any form field is read, using the limit
                // message from the base page.
                errorInfo = base.GetSoftFunctionLimitNoteMsg(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }
            donate = new Donate();
            //第1步：验证数据提交是否合规范
            try
            {
                // The selected option's numeric string. An empty or unknown value matches none of
                // the branches below, so the member fields stay unset.
                donateInfo.Donate_Type = Request.Form["ddlDonateType"];

                donateInfo.Donate_BizNo = Request.Form["txtBizNo"];

                //根据赠送类型的不同需要设置不同的参数
                if (donateInfo.Donate_Type == ((int)PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemDonateType.FreeDonate).ToString("d"))
                {
                    //设置会员信息
                    donateInfo.MemberID = Request.Form["hfMemberID"];
                    // For a free gift the member details are taken only from hidden inputs posted
                    // by the page, and the customer type is fixed to Member.
                    donateInfo.CardNo = Request.Form["hfCardNo"];
                    donateInfo.MobileNo = Request.Form["hfMobileNo"];
                    donateInfo.Name = Request.Form["hfMemberName"];
                    donateInfo.Customer_Type = ((int)Core.Enums.ConsumeCharge.CustomerType.Member).ToString("d");
                }
                else if (donateInfo.Donate_Type == ((int)PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemDonateType.ChargeDonate).ToString("d"))
                {
                    // For a charge gift the business number must name an existing wallet charge. A
                    // null result or an RID of 0 both count as not found.
                    PRINENOR.Modules.ObneVel.Core.Model.Charge.WalletChargeInfo walletChargeInfo = new Core.Business.Charge.WalletCharge().GetEntityByBizNo(donateInfo.Donate_BizNo);
                    if (walletChargeInfo == null || walletChargeInfo.RID == 0)
                    {
                        errorInfo = "01|该单号不存在！";
                        return false;
                    }
                    if (walletChargeInfo.Bill_Status == ((int)Core.Enums.BillStatus.Canceled).ToString("d"))//直接拦截，防止误操作（把已经撤单的单号作为赠送关联业务单号）
                    {
                        errorInfo = "01|该单号对应的业务记录已经撤销，不能使用该单号赠送礼品！";
                        return false;
                    }
                    if (walletChargeInfo.Bill_Type == ((int)Core.Enums.BillType.CXBill).ToString("d"))//直接拦截，防止误操作（把已经撤单的单号作为赠送关联业务单号）
                    {
                        errorInfo = "01|该单号对应的业务记录为冲销单，不能使用该单号赠送礼品！";
                        return false;
                    }
                    //设置会员信息
                    donateInfo.MemberID = walletChargeInfo.MemberID;
                    // Member details are copied from the bill, not from the form, so the posted
                    // member fields are ignored for this type.
                    donateInfo.CardNo = walletChargeInfo.CardNo;
                    donateInfo.MobileNo = walletChargeInfo.MobileNo;
                    donateInfo.Name = walletChargeInfo.Name;
                    donateInfo.Customer_Type = ((int)Core.Enums.ConsumeCharge.CustomerType.Member).ToString("d");
                }
                else if (donateInfo.Donate_Type == ((int)PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemDonateType.ConsumeDonate).ToString("d"))
                {
                    // The consume-gift branch makes the same checks against the consume bill
                    // master, treating a Book_ID of 0 as not found.
                    PRINENOR.Modules.ObneVel.Core.Model.Consume.ChargeBookMasterInfo chargeBookMasterInfo=new Core.Business.Consume.ChargeBookMaster().GetEntityByBizNo(donateInfo.Donate_BizNo);
                    if (chargeBookMasterInfo == null || chargeBookMasterInfo.Book_ID == 0)
                    {
                        errorInfo = "01|该单号不存在！";
                        return false;
                    }
                    if (chargeBookMasterInfo.Bill_Status == ((int)Core.Enums.BillStatus.Canceled).ToString("d"))//直接拦截，防止误操作（把已经撤单的单号作为赠送关联业务单号）
                    {
                        errorInfo = "01|该单号对应的业务记录已经撤销，不能使用该单号赠送礼品！";
                        return false;
                    }
                    if (chargeBookMasterInfo.Bill_Type == ((int)Core.Enums.BillType.CXBill).ToString("d"))//直接拦截，防止误操作（把已经撤单的单号作为赠送关联业务单号）
                    {
                        errorInfo = "01|该单号对应的业务记录为冲销单，不能使用该单号赠送礼品！";
                        return false;
                    }
                    //设置会员信息
                    donateInfo.MemberID = chargeBookMasterInfo.MemberID;
                    donateInfo.CardNo = chargeBookMasterInfo.CardNo;
                    donateInfo.MobileNo = chargeBookMasterInfo.MobileNo;
                    donateInfo.Name = chargeBookMasterInfo.Name;
                    // Unlike the other two types, the customer type is copied from the bill rather
                    // than fixed to Member.
                    donateInfo.Customer_Type = chargeBookMasterInfo.Customer_Type;
                }

                //no item picked: none of its fields is posted
                string itemTypeValue = Request.Form["hfItemType"] ?? string.Empty;
                string itemCategoryValue = Request.Form["hfItemCategory"] ?? string.Empty;
                string itemNameValue = Request.Form["hfItemName"] ?? string.Empty;
                string itemCodeValue = Request.Form["hfItemCode"] ?? string.Empty;
                string unitValue = Request.Form["hfUnit"] ?? string.Empty;
                string priceValue = Request.Form["hfPrice"] ?? string.Empty;
                // Quantity comes from the visible txtQuantity boxes and every other value from
                // hidden fields. Each holds comma-joined values, one per item row.
                string quantityValue = Request.Form["txtQuantity"] ?? string.Empty;
                string amountValue = Request.Form["hfAmount"] ?? string.Empty;

                string[] itemType_Values = itemTypeValue.Split(new char[] { ',' });
                string[] itemCategory_Values = itemCategoryValue.Split(new char[] { ',' });
                // Only the names drop empty entries, so the count of non-empty names sets the row
                // count. For example, hfItemName "A,B" gives two rows, reading index 0 and 1 of
                // every other array. With nothing posted, the name array is empty, the loop is
                // skipped and the check at the end rejects the request.
                string[] itemName_Values = itemNameValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] itemCode_Values = itemCodeValue.Split(new char[] { ',' });
                string[] unit_Values = unitValue.Split(new char[] { ',' });
                string[] price_Values = priceValue.Split(new char[] { ',' });
                string[] quantity_Values = quantityValue.Split(new char[] { ',' });
                string[] amount_Values = amountValue.Split(new char[] { ',' });

                List<DonateItemInfo> donateItems = new List<DonateItemInfo>();
                DonateItemInfo donateItem = null;

                for (int i = 0; i < itemName_Values.Length; i++)
                {
                    // Row i takes the i-th entry of every list. A list with fewer entries than the
                    // names throws here, and the catch below turns that into an error reply.
                    string itemType = itemType_Values[i];
                    string itemCategory = itemCategory_Values[i];
                    string itemName = itemName_Values[i];
                    string itemCode = itemCode_Values[i];
                    string unit = unit_Values[i];
                    string price = price_Values[i];
                    string quantity = quantity_Values[i];
                    string amount = amount_Values[i];

                    donateItem = new DonateItemInfo();
                    donateItem.Item_Type = itemType;
                    donateItem.Item_Category = itemCategory;
                    donateItem.Item_Name = itemName;
                    donateItem.Item_Code = itemCode;
                    donateItem.Unit = unit;

                    // decimal.Parse throws on empty or non-numeric text, which the catch reports.
                    // Amount is taken as posted and is not recomputed from price and quantity.
                    donateItem.Price = decimal.Parse(price);
                    donateItem.Quantity = decimal.Parse(quantity);
                    donateItem.Amount = decimal.Parse(amount);

                    // Negative quantity or price is rejected by throwing, so the message reaches
                    // the caller prefixed with the catch block's text.
                    if (donateItem.Quantity < 0m) { throw new Exception("数量不能为负数！"); }
                    if (donateItem.Price < 0m) { throw new Exception("单价不能为负数！"); }

                    donateItems.Add(donateItem);
                }
                donateInfo.DonateItems = donateItems;

                // A new gift always starts as a normal bill of normal type, with both reversal
                // links empty.
                donateInfo.Bill_Status = ((int)Core.Enums.BillStatus.Normal).ToString("d");
                donateInfo.Bill_Type = ((int)Core.Enums.BillType.NormalBill).ToString("d");
                donateInfo.BCX_BizNo = "";
                donateInfo.CX_BizNo = "";
                donateInfo.Stock_Bill_No = "";//此参数由后台的业务逻辑层设置

                // The remark is HTML-encoded before it is stored.
                donateInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                // The operator and shop come from the logged-in session exposed by the base page.
                donateInfo.Operate_Date = DateTime.Now;
                donateInfo.Operator_Code = EmployeeID;
                donateInfo.Operator_Name = EmployeeName;
                donateInfo.Shop_Code = ShopCode;
                donateInfo.Shop_Name = ShopName;

                // This check comes after the type branches. An empty type has already skipped them
                // all, so no bill lookup has been done.
                if (string.IsNullOrEmpty(donateInfo.Donate_Type))
                {
                    errorInfo = "01|[赠送类型]该项不能为空!";
                    return false;
                }

                // Second pass per type: a free gift needs the member name, card number and ID
                // taken from the hidden fields.
                if (donateInfo.Donate_Type == ((int)PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemDonateType.FreeDonate).ToString("d"))
                {
                    if (string.IsNullOrEmpty(donateInfo.Name)) { errorInfo = "01|[会员姓名]该项不能为空!"; return false; }
                    if (string.IsNullOrEmpty(donateInfo.CardNo)) { errorInfo = "01|[会员卡号]该项不能为空!"; return false; }
                    if (string.IsNullOrEmpty(donateInfo.MemberID)) { errorInfo = "01|[会员ID]该项不能为空!"; return false; }
                }
                else if (donateInfo.Donate_Type == ((int)PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemDonateType.ChargeDonate).ToString("d") ||
                    donateInfo.Donate_Type == ((int)PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemDonateType.ConsumeDonate).ToString("d")
                    )
                {
                    //其他赠送类型，需要验证“业务单号”
                    if (donateInfo.Donate_BizNo == "") { errorInfo = "01|业务单号不能为空!"; return false; }
                    // For bill-based types the member ID was copied from the bill, so an empty
                    // value means the bill carries no member.
                    if (donateInfo.MemberID == "") { errorInfo = "01|未能根据业务单号" + donateInfo.BizNo + "获取到会员信息!"; return false; }
                }

                // A request that posts no item rows is refused.
                if (donateInfo.DonateItems.Count == 0) { errorInfo = "赠送礼品清单不能为空！"; return false; }
            }
            catch (Exception ex)
            {
                // Any parse, index or validation exception raised above ends here as a message and
                // a false return.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //开始执行后台操作
            try
            {
                string tryAddErrorInfo = null;
                // Donate.Add sets bizNo through its out parameter. On failure its own error text
                // is passed through unchanged.
                bool isSuccess = this.donate.Add(donateInfo, base.SystemConfig, out bizNo, out tryAddErrorInfo);
                if (isSuccess) { return true; }
                else { errorInfo = tryAddErrorInfo; return false; }
            }
            catch (Exception ex)
            {
                // An exception from the save step is reported with a different prefix than the
                // validation stage uses, so the two can be told apart.
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
