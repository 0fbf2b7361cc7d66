/*
 * Backs the page that creates or edits a point card together with its list of charge items. A
 * request without act binds the stored card named by cardid into the form and locks the card type;
 * a post with act=add or act=update goes through Add or Update instead. Those methods read the
 * form, rebuild the charge items from parallel comma-separated fields, validate them, and call the
 * PointCard business object. The submitted total must equal the server's sum of discounted price
 * times quantity. Both methods return true on success and otherwise leave the reason in errorInfo,
 * and Page_Load turns that into ResponseOk or ResponseError.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.Business.PointCard;
using PRINENOR.Modules.ObneVel.Core.Model.PointCard;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.WebBase;

using SystemInfo = PRINENOR.FX.Core.SystemInfo;
namespace PRINENOR.Modules.ObneVel.pointcard
{
    public partial class pointcard_edit : BasePage_Edit
    {
        #region 定义变量
        /// <summary>
        /// 计次卡
        /// </summary>
        public PointCardInfo cardInfo = new PointCardInfo();

        /// <summary>
        /// Business object shared by the bind, Add and Update paths for loading and saving cards.
        /// </summary>
        private PointCard pointCard = new PointCard();

        /// <summary>
        /// 操作模式
        /// </summary>
        public int editMode = 0; //默认为添加模式（1：编辑）
        /// <summary>
        /// Card key taken from the cardid query string; a non-empty value switches editMode to 1.
        /// </summary>
        private string cardID;
        #endregion

        #region 页面加载事件
        /// <summary>
        /// 页面加载事件
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // act marks a form submission that is answered without rendering the page; requests
            // without it fall through to display the form.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool errorFlag = false;
                string errorInfo = null;
                // act is lower-cased first, so ADD and Add also match; any other value skips both
                // branches and leaves errorFlag false.
                switch (act)
                {
                    case "add":
                        errorFlag = this.Add(out errorInfo);
                        break;
                    case "update":
                        errorFlag = this.Update(out errorInfo);
                        break;
                }
                // errorFlag is true when Add or Update succeeded, so true sends ResponseOk and
                // ends the request here.
                if (errorFlag)
                {
                    this.ResponseOk();
                    return;
                }
                if (string.IsNullOrEmpty(act))
                    errorInfo = "未知的参数值：act=" + act;
                // A failed Add or Update reaches this point with its message in errorInfo.
                this.ResponseError(errorInfo);
                return;
            }

            cardID = context.GetStringFromQueryString("cardid");
            if (!string.IsNullOrEmpty(cardID))
            {
                editMode = 1;
            }
            // Binding runs only on the first request and not on postbacks, so postbacks do not
            // overwrite the form with stored values.
            if (!Page.IsPostBack)
            {
                //--------------------------------绑定数据begin-------------------------------------------
                if (editMode == 1)
                {
                    cardInfo = pointCard.GetEntity(cardID, true);

                    // An empty PointCard_ID is taken to mean the record was not found; the page
                    // then writes a plain message and ends the response.
                    if (string.IsNullOrEmpty(cardInfo.PointCard_ID))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    //计次卡类型
                    try
                    {
                        // FindByValue returns null when no item has the stored value, so the
                        // assignment throws and the catch clears the selection instead; the same
                        // pattern guards each list below.
                        this.rbnCardType.ClearSelection();
                        this.rbnCardType.Items.FindByValue(cardInfo.PointCard_Type).Selected = true;
                    }
                    catch
                    {
                        this.rbnCardType.SelectedIndex = -1;
                    }
                    // The card type is read-only when editing; Update never reads rbnCardType and
                    // keeps the stored type.
                    this.rbnCardType.Enabled = false;
                    //卡名称
                    txtCardName.Text = StringHelper.HtmlDecode(cardInfo.PointCard_Name);
                    //有效期
                    txtValidTermNumber.Text = cardInfo.PointCard_ValidTerm_Number.ToString();
                    try
                    {
                        this.ddlValidTermUnit.ClearSelection();
                        this.ddlValidTermUnit.Items.FindByValue(cardInfo.PointCard_ValidTerm_Unit).Selected = true;
                    }
                    catch
                    {
                        this.ddlValidTermUnit.SelectedIndex = -1;
                    }
                    //生效规则
                    try
                    {
                        this.ddlEnableRule.ClearSelection();
                        this.ddlEnableRule.Items.FindByValue(cardInfo.PointCard_Enable_Rule).Selected = true;
                    }
                    catch
                    {
                        this.ddlEnableRule.SelectedIndex = -1;
                    }
                    //可用次数
                    txtSrvCount.Text = cardInfo.PointCard_SrvCount.ToString();
                    //售价
                    lblCardPrice.Text = cardInfo.PointCard_Price.ToString("F2");
                    //备注
                    txtRemark.Text = StringHelper.HtmlDecode(cardInfo.Remark);
                    //启用状态
                    try
                    {
                        this.rbnStatus.ClearSelection();
                        this.rbnStatus.Items.FindByValue(cardInfo.Status).Selected = true;
                    }
                    catch
                    {
                        this.rbnStatus.SelectedIndex = -1;
                    }

                    // hfKey carries the card key into the update post, where Update reads it back
                    // from the form.
                    this.hfKey.Value = cardInfo.PointCard_ID.ToString();

                    this.lblFormTitle.Text = "修改计次卡";

                    //-------------如果计次卡已经存在销售记录，则隐藏“保存按钮”-------------
                    PRINENOR.Modules.ObneVel.Core.Business.MemberPointCard memberPointCard = new Core.Business.MemberPointCard();
                    // Any MemberPointCard row with this card ID counts as a sale; the ID is placed
                    // into the condition without quotes.
                    DataTable dtMemberPointCard = memberPointCard.GetDataList("PointCard_ID=" + cardInfo.PointCard_ID.ToString(), "RID ASC");
                    // With at least one sale, the update button is hidden and a note says the card
                    // can no longer be changed.
                    if (dtMemberPointCard != null && dtMemberPointCard.Rows.Count > 0)
                    {
                        btnUpdate.Visible = false;
                        lblNote.Visible = true;
                        lblNote.Text = "该卡已存在销售记录，不允许再修改";
                    }
                    //-------------------------------------------------------------------


                }
                //--------------------------------绑定数据end-------------------------------------------

            }
        }
        #endregion

        #region 添加计次卡
        /// <summary>
        /// 添加计次卡
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            // Soft levels 1 and 2 get the function-limit message, and nothing is read or saved.
            if (SystemInfo.SoftInfo.SoftLevel == "1" || SystemInfo.SoftInfo.SoftLevel == "2")
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }

            cardInfo = new PointCardInfo();
            try
            {
                cardInfo.PointCard_Type = Request.Form["rbnCardType"];
                cardInfo.PointCard_Name = Request.Form["txtCardName"];
                // The validity defaults to 1 month for every type; only FreeConsume overrides it
                // below.
                cardInfo.PointCard_ValidTerm_Number =1;
                cardInfo.PointCard_ValidTerm_Unit = "月";
                cardInfo.PointCard_Enable_Rule = Request.Form["ddlEnableRule"];
                // For FixedConsume, the posted enable rule is replaced with Enable_NextMonth, so
                // the rule check further down passes on add.
                if (cardInfo.PointCard_Type == ((int)PointCardType.FixedConsume).ToString("d"))
                {
                    cardInfo.PointCard_Enable_Rule = ((int)PointCardEnableRule.Enable_NextMonth).ToString("d");
                }
                // int.Parse and decimal.Parse throw on a missing or non-numeric field; the catch
                // at the end of this block turns that into 数据赋值及校验失败 followed by the parser's
                // message.
                cardInfo.PointCard_SrvCount = int.Parse(Request.Form["txtSrvCount"]);
                cardInfo.PointCard_Price = decimal.Parse(Request.Form["hfCardPrice"]);
                cardInfo.Remark = StringHelper.HtmlDecode(Request.Form["txtRemark"]);
                cardInfo.Status = Request.Form["rbnStatus"];
                //启用状态（给默认值）
                if (string.IsNullOrEmpty(cardInfo.Status))
                {
                    // A card posted without a status defaults to Enabled, stored as its decimal
                    // value.
                    cardInfo.Status = ((int)PointCardStatus.Enabled).ToString("d");
                }
                // FreeConsume cards get a 100-year validity, replacing the 1-month default.
                if (cardInfo.PointCard_Type == ((int)PointCardType.FreeConsume).ToString("d"))
                {
                    cardInfo.PointCard_ValidTerm_Number = 100;
                    cardInfo.PointCard_ValidTerm_Unit = "年";
                }

                // The item fields are parallel comma-separated lists, one entry per charge item in
                // the same order; a missing field makes Split throw, which is caught below as a
                // validation failure.
                string Item_Types = Request.Form["hfItemType"];
                string Item_Names = Request.Form["hfItemName"];
                string Item_Codes = Request.Form["hfItemCode"];
                string Units = Request.Form["hfUnit"];
                string Prices = Request.Form["hfPrice"];
                string DiscountedPrices = Request.Form["txtDiscountedPrice"];
                string Quantitys = Request.Form["txtQuantity"];
                string Amounts = Request.Form["hfAmount"];
                string TotalAmount = Request.Form["hfTotalAmount"];

                string[] str_Item_Types = Item_Types.Split(',');
                string[] str_Item_Names = Item_Names.Split(',');
                string[] str_Item_Codes = Item_Codes.Split(',');
                string[] str_Units = Units.Split(',');
                string[] str_Prices = Prices.Split(',');
                string[] str_DiscountedPrices = DiscountedPrices.Split(',');
                string[] str_Quantitys = Quantitys.Split(',');
                string[] str_Amounts = Amounts.Split(',');

                List<PointCardChargeItemInfo> ChargeItems = new List<PointCardChargeItemInfo>();
                PointCardChargeItemInfo ChargeItemModel = null;

                // hfTotalAmount is the client's total; the loop builds the server's own total to
                // compare against it.
                decimal TotalAmount_http = decimal.Parse(TotalAmount);
                decimal TotalAmount_client = 0;

                // hfItemName sets the item count; any other list with fewer entries throws
                // IndexOutOfRangeException, which is caught below. An empty item list still splits
                // into one empty entry, whose price then fails to parse.
                for (int i = 0; i < str_Item_Names.Length; i++)
                {
                    string Item_Type = str_Item_Types[i];
                    string Item_Name = str_Item_Names[i];
                    string Item_Code = str_Item_Codes[i];
                    string Unit = str_Units[i];
                    string Price = str_Prices[i];
                    string DiscountedPrice = str_DiscountedPrices[i];
                    string Quantity = str_Quantitys[i];
                    string Amount = str_Amounts[i];

                    ChargeItemModel = new PointCardChargeItemInfo();
                    ChargeItemModel.Item_Type = Item_Type;
                    ChargeItemModel.Item_Name = Item_Name;
                    ChargeItemModel.Item_Code = Item_Code;
                    ChargeItemModel.Unit = Unit;
                    // Price is stored on the item, but only Discounted_Price times Quantity enters
                    // the total.
                    ChargeItemModel.Price = decimal.Parse(Price);
                    ChargeItemModel.Discounted_Price = decimal.Parse(DiscountedPrice);
                    ChargeItemModel.Quantity = decimal.Parse(Quantity);

                    // A negative discounted price or quantity aborts the whole add through the
                    // catch, with this text as the message.
                    if (ChargeItemModel.Discounted_Price < 0 || ChargeItemModel.Quantity < 0)
                    {
                        throw new Exception("单价和数量均不能为负数！");
                    }

                    // Example: items 12.50 × 2 and 8 × 1.5 give 25.00 + 12.0 = 37.00.
                    TotalAmount_client += ChargeItemModel.Discounted_Price * ChargeItemModel.Quantity;

                    ChargeItems.Add(ChargeItemModel);
                }

                cardInfo.ChargeItems = ChargeItems;

                // The field checks run only after every item has parsed, so a parse error is
                // reported before a missing name.
                if (string.IsNullOrEmpty(cardInfo.PointCard_Name))
                {
                    errorInfo = "01|[卡名称]该项不能为空!";
                    return false;
                }
                if (cardInfo.PointCard_Type == ((int)PointCardType.FixedConsume).ToString("d"))
                {
                    if (cardInfo.PointCard_ValidTerm_Number == 0)
                    {
                        errorInfo = "01|[有效期]该项不能为0!";
                        return false;
                    }
                    if (string.IsNullOrEmpty(cardInfo.PointCard_ValidTerm_Unit))
                    {
                        errorInfo = "01|[有效期单位]该项不能为空!";
                        return false;
                    }
                    //包月卡的生效规则必须是“下月生效”
                    if (cardInfo.PointCard_Enable_Rule != ((int)PointCardEnableRule.Enable_NextMonth).ToString("d"))
                    {
                        errorInfo = "01|当卡类型为“包期消费卡”时，生效规则必须为“下月初生效”！";
                        return false;
                    }
                }
                // A use count of 0 or a price of 0 rejects the card.
                if (cardInfo.PointCard_SrvCount == 0)
                {
                    errorInfo = "01|[可用次数]该项不能为空!";
                    return false;
                }
                if (cardInfo.PointCard_Price == 0)
                {
                    errorInfo = "01|[售价]该项不能为0!";
                    return false;
                }

                // The totals are compared as decimals, so 37 and 37.00 are equal; any other
                // difference, such as 37.01 against 37.00, rejects the save.
                if (TotalAmount_http != TotalAmount_client)
                {

                    errorInfo = "服务前端计算的总金额与客户端计算的总金额不相等，不能保存！这可能是由于四舍五入的误差导致的！";
                    return false;
                }

                if (cardInfo.ChargeItems.Count == 0)
                {
                    errorInfo = "商品/服务项目不能为空！";
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Every exception from reading, parsing or the item checks lands here, so bad
                // input is reported through errorInfo rather than thrown.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // The audit fields are set only after validation passes: the creation time is the
                // server's local time, and the operator and shop come from the current page.
                cardInfo.Create_Date = System.DateTime.Now;
                cardInfo.Operator_Code = this.EmployeeID;
                cardInfo.Operator_Name = this.EmployeeName;
                cardInfo.Shop_Code = this.ShopCode;
                cardInfo.Shop_Name = ShopName;

                string errMsg = null;
                // pointCard.Add reports its own failures through errMsg, which is passed on
                // unchanged.
                bool added = pointCard.Add(cardInfo, out errMsg);
                if (added)
                    return true;
                else
                {
                    errorInfo = errMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 修改计次卡
        /// <summary>
        /// 修改计次卡
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            // Same soft-level gate as Add; levels 1 and 2 cannot update.
            if (SystemInfo.SoftInfo.SoftLevel == "1" || SystemInfo.SoftInfo.SoftLevel == "2")
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }
            // The key comes from the hidden field bound when the form was displayed, not from the
            // query string.
            string key = this.Request.Form["hfKey"];
            string old_PointCard_Name = null;
            try
            {
                // The stored card is loaded first, so values the form does not post, such as
                // PointCard_Type and the creation and operator fields, keep what GetEntity
                // returned.
                cardInfo = pointCard.GetEntity(key, false);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // The name before editing is kept and passed to pointCard.Update together with the
            // edited card.
            old_PointCard_Name = cardInfo.PointCard_Name;
            try
            {
                cardInfo.PointCard_Name = Request.Form["txtCardName"];
                // The validity is reset to 1 month on every update unless the stored type is
                // FreeConsume.
                cardInfo.PointCard_ValidTerm_Number = 1;
                cardInfo.PointCard_ValidTerm_Unit = "月";
                // Unlike Add, the enable rule is not forced here, so a FixedConsume card posted
                // with any rule other than Enable_NextMonth fails the check below.
                cardInfo.PointCard_Enable_Rule = Request.Form["ddlEnableRule"];
                cardInfo.PointCard_SrvCount = int.Parse(Request.Form["txtSrvCount"]);
                cardInfo.PointCard_Price = decimal.Parse(Request.Form["hfCardPrice"]);
                cardInfo.Remark = StringHelper.HtmlDecode(Request.Form["txtRemark"]);
                cardInfo.Status = Request.Form["rbnStatus"];
                //启用状态（给默认值）
                if (string.IsNullOrEmpty(cardInfo.Status))
                {
                    cardInfo.Status = ((int)PointCardStatus.Enabled).ToString("d");
                }
                // The type tested here is the stored one, since the edit form locks the type.
                if (cardInfo.PointCard_Type == ((int)PointCardType.FreeConsume).ToString("d"))
                {
                    cardInfo.PointCard_ValidTerm_Number = 100;
                    cardInfo.PointCard_ValidTerm_Unit = "年";
                }

                // The items are rebuilt from the form exactly as in Add and replace the card's
                // whole item list.
                string Item_Types = Request.Form["hfItemType"];
                string Item_Names = Request.Form["hfItemName"];
                string Item_Codes = Request.Form["hfItemCode"];
                string Units = Request.Form["hfUnit"];
                string Prices = Request.Form["hfPrice"];
                string DiscountedPrices = Request.Form["txtDiscountedPrice"];
                string Quantitys = Request.Form["txtQuantity"];
                string Amounts = Request.Form["hfAmount"];
                string TotalAmount = Request.Form["hfTotalAmount"];

                string[] str_Item_Types = Item_Types.Split(',');
                string[] str_Item_Names = Item_Names.Split(',');
                string[] str_Item_Codes = Item_Codes.Split(',');
                string[] str_Units = Units.Split(',');
                string[] str_Prices = Prices.Split(',');
                string[] str_DiscountedPrices = DiscountedPrices.Split(',');
                string[] str_Quantitys = Quantitys.Split(',');
                string[] str_Amounts = Amounts.Split(',');

                List<PointCardChargeItemInfo> ChargeItems = new List<PointCardChargeItemInfo>();
                PointCardChargeItemInfo ChargeItemModel = null;

                decimal TotalAmount_http = decimal.Parse(TotalAmount);
                decimal TotalAmount_client = 0;

                for (int i = 0; i < str_Item_Names.Length; i++)
                {
                    string Item_Type = str_Item_Types[i];
                    string Item_Name = str_Item_Names[i];
                    string Item_Code = str_Item_Codes[i];
                    string Unit = str_Units[i];
                    string Price = str_Prices[i];
                    string DiscountedPrice = str_DiscountedPrices[i];
                    string Quantity = str_Quantitys[i];
                    string Amount = str_Amounts[i];

                    ChargeItemModel = new PointCardChargeItemInfo();
                    ChargeItemModel.Item_Type = Item_Type;
                    ChargeItemModel.Item_Name = Item_Name;
                    ChargeItemModel.Item_Code = Item_Code;
                    ChargeItemModel.Unit = Unit;
                    ChargeItemModel.Price = decimal.Parse(Price);
                    ChargeItemModel.Discounted_Price = decimal.Parse(DiscountedPrice);
                    ChargeItemModel.Quantity = decimal.Parse(Quantity);
                    if (ChargeItemModel.Discounted_Price < 0 || ChargeItemModel.Quantity < 0)
                    {
                        throw new Exception("单价和数量均不能为负数！");
                    }
                    TotalAmount_client += ChargeItemModel.Discounted_Price * ChargeItemModel.Quantity;
                    ChargeItems.Add(ChargeItemModel);
                }

                cardInfo.ChargeItems = ChargeItems;

                if (string.IsNullOrEmpty(cardInfo.PointCard_Name))
                {
                    errorInfo = "01|[卡名称]该项不能为空!";
                    return false;
                }
                if (cardInfo.PointCard_Type == ((int)PointCardType.FixedConsume).ToString("d"))
                {
                    if (cardInfo.PointCard_ValidTerm_Number == 0)
                    {
                        errorInfo = "01|[有效期]该项不能为0!";
                        return false;
                    }
                    if (string.IsNullOrEmpty(cardInfo.PointCard_ValidTerm_Unit))
                    {
                        errorInfo = "01|[有效期单位]该项不能为空!";
                        return false;
                    }
                    if (cardInfo.PointCard_Enable_Rule != ((int)PointCardEnableRule.Enable_NextMonth).ToString("d"))
                    {
                        errorInfo = "01|当卡类型为“包期消费卡”时，生效规则必须为“下月初生效”！";
                        return false;
                    }
                }
                if (cardInfo.PointCard_SrvCount == 0)
                {
                    errorInfo = "01|[可用次数]该项不能为空!";
                    return false;
                }
                if (cardInfo.PointCard_Price == 0)
                {
                    errorInfo = "01|[售价]该项不能为0!";
                    return false;
                }
                if (TotalAmount_http != TotalAmount_client)
                {

                    errorInfo = "服务前端计算的总金额与客户端计算的总金额不相等，不能保存！这可能是由于四舍五入的误差导致的！";
                    return false;
                }

                if (cardInfo.ChargeItems.Count == 0)
                {
                    errorInfo = "商品/服务项目不能为空！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string errMsg = null;
                // A false result carries the reason in errMsg, which becomes errorInfo.
                bool updated = pointCard.Update(cardInfo, old_PointCard_Name, out errMsg);
                if (updated)
                    return true;
                else
                {
                    errorInfo = errMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
