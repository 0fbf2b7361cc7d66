/*
 * Edits the member-level discount and member price of one charge item for the current shop. On a
 * normal request the page reads itemcode from the query string and stops with a message if it is
 * empty or the item is not found. It then stores the item's code and price in hidden fields, loads
 * the item's saved discount rows and binds the repeater to member levels with normal status.
 * GetDiscount and GetPrice look up a level in the table loaded during that same request. When the
 * query string carries act=update or act=clear, Page_Load runs Update or Clear on the posted form
 * instead and answers through ResponseOk or ResponseError.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.Membershop.goods
{
    public class chargeitem_discountsetting_memberlevel : BasePage_Edit
    {
        /// <summary>
        /// Business object used for all three operations: reading the saved rows, the batch update
        /// and the clear.
        /// </summary>
        private ChargeItemDiscount itemDiscount = new ChargeItemDiscount();
        /// <summary>
        /// Set only on the first, non-postback load; it stays null on postbacks and in the act
        /// branch.
        /// </summary>
        public ChargeItemInfo itemInfo;
        /// <summary>
        /// Filled only in the non-postback branch of Page_Load, so GetDiscount and GetPrice can
        /// only be called during that request's data binding.
        /// </summary>
        private DataTable dtbItemDiscount;
        private string itemCode;

        protected HtmlForm Form1;
        protected Label lblItemName;
        protected Repeater rpMain;
        protected HiddenField hfKey;
        protected HiddenField hfItemPrice;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act switches the request into action mode and returns before any item
            // loading; lowercasing lets "Update" and "UPDATE" match.
            string strActionName = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(strActionName))
            {
                strActionName = strActionName.ToLower();
                bool bSuccess = false;
                string strMsg = null;

                // Any other act value leaves bSuccess false, so the request falls through to the
                // error response.
                switch (strActionName)
                {
                    case "update": bSuccess = Update(out strMsg); break;
                    case "clear": bSuccess = Clear(out strMsg); break;
                }
                if (bSuccess)
                {
                    // Returning here keeps the normal page load below from running after the
                    // action has answered.
                    ResponseOk(); //向客户端返回通知信息：成功。
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(strActionName))
                    {
                        strMsg = "未知的参数值：act=" + strActionName;
                    }
                    ResponseError(strMsg); //向客户端返回通知信息：失败。
                    return;
                }
            }


            // Response.End ends the request, so nothing below runs without an item code.
            itemCode = context.GetStringFromQueryString("itemcode");

            if (string.IsNullOrEmpty(itemCode))
            {
                Response.Write("请点击左侧项目名称开始进行设置!");
                Response.End();
            }


            // Data is loaded only on the initial request; postbacks rely on the controls' own
            // state.
            if (!Page.IsPostBack)
            {
                ChargeItem item = new ChargeItem();
                itemInfo = item.GetEntityByItemCode(itemCode);

                // A row with RID 0 is treated the same as a missing item.
                if ((itemInfo == null) || (itemInfo.RID == 0))
                {
                    Response.Write("该项目不存在或已经删除!");
                    Response.End();
                }

                this.lblItemName.Text = itemInfo.Item_Name;

                // hfKey and hfItemPrice are posted back and read by Update: hfKey as the item code
                // and hfItemPrice as the ceiling for member prices.
                this.hfKey.Value = itemCode;
                this.hfItemPrice.Value = itemInfo.Price.ToString();

                itemCode = SecurityHelper.FiltrateSqlInjectionCharacters(itemCode);
                // Level_Code is cast to int for sorting, so level "10" comes after "2" rather than
                // before it as a string sort would place it.
                this.dtbItemDiscount = this.itemDiscount.GetDataList("Shop_Code='" + base.ShopCode + "' AND Item_Code='" + itemCode.Replace("'", "''") + "'", "cast(Level_Code as int) ASC");


                Core.Business.Basic.MemberLevelDict levelDict = new Core.Business.Basic.MemberLevelDict();
                // Only levels whose Status equals the numeric value of MemberStatus.Normal are
                // listed, ordered by Level_Value.
                DataTable dtbMemberLevel = levelDict.GetDataList("Status='" + ((int)BizComponents.Member.Entities.Enums.MemberStatus.Normal).ToString("d") + "'", "Level_Value ASC");
                this.rpMain.DataSource = dtbMemberLevel;
                this.rpMain.DataBind();
            }
        }

        //取该项目的会员折扣
        protected string GetDiscount(string levelCode)
        {
            string l_LevelCode, l_Discount;
            // Linear scan that returns the first row whose Level_Code string exactly equals
            // levelCode ("01" does not match "1"). It returns an empty string when a level has no
            // saved row, so the input starts blank.
            foreach (DataRow it in this.dtbItemDiscount.Rows)
            {
                l_LevelCode = it["Level_Code"].ToString();
                l_Discount = it["Member_Discount"].ToString();
                if (levelCode.Equals(l_LevelCode))
                {
                    return l_Discount;
                }
            }
            return "";
        }

        //取该项目的会员价格
        protected string GetPrice(string levelCode)
        {
            string l_LevelCode, l_Price;
            // Same lookup as GetDiscount but returns Member_Price; it returns an empty string for
            // a level with no saved row.
            foreach (DataRow it in this.dtbItemDiscount.Rows)
            {
                l_LevelCode = it["Level_Code"].ToString();
                l_Price = it["Member_Price"].ToString();
                if (levelCode.Equals(l_LevelCode))
                {
                    return l_Price;
                }
            }

            return "";
        }

        /// <summary>
        /// 批量修改项目会员折扣
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            List<ChargeItemDiscountInfo> infos = new List<ChargeItemDiscountInfo>();

            string itemCode, levelCode, discounts, prices;
            string[] arrLevelCode, arrDiscount, arrPrice;
            ChargeItemDiscountInfo info = null;

            try
            {
                // Several inputs that share a name post as one comma-joined string, so each field
                // is split and the pieces are paired by index. arrLevelCode sets the count, so a
                // shorter discount or price list, or a missing field, throws and is reported by
                // the outer catch.
                itemCode = Request.Form["hfKey"];
                levelCode = Request.Form["hfMemberLevelCode"];
                discounts = Request.Form["txtDiscount"];
                prices = Request.Form["txtPrice"];

                arrLevelCode = levelCode.Split(',');
                arrDiscount = discounts.Split(',');
                arrPrice = prices.Split(',');

                for (int i = 0; i < arrLevelCode.Length; i++)
                {
                    levelCode = arrLevelCode[i];
                    discounts = arrDiscount[i];
                    prices = arrPrice[i];
                    info = new ChargeItemDiscountInfo();

                    // A blank discount defaults to 1.
                    if (discounts.Trim().Equals(""))
                    {
                        discounts = "1";
                    }

                    try
                    {
                        decimal discount = decimal.Parse(discounts);
                        // Discounts above 1 are capped at 1 and unparsable ones become 1; for
                        // example "1.2" becomes "1" and "0.85" is kept.
                        if (discount > 1)
                        {
                            discounts = "1";
                        }
                    }
                    catch
                    {
                        discounts = "1";
                    }

                    try
                    {
                        // A negative price becomes 0 and an unparsable or blank price becomes 0. A
                        // price above the item price is capped at it: with hfItemPrice "100", a
                        // posted "120" becomes "100". If hfItemPrice itself fails to parse, the
                        // catch also sets the price to 0.
                        decimal price = decimal.Parse(prices);
                        if (price < 0)
                        {
                            prices = "0";
                        }
                        else if (price > decimal.Parse(Request.Form["hfItemPrice"]))
                        {
                            prices = Request.Form["hfItemPrice"];
                        }
                    }
                    catch
                    {
                        prices = "0";
                    }

                    info.Shop_Code = base.ShopCode;
                    info.Item_Code = itemCode;
                    info.Level_Code = levelCode;
                    // By this point both strings hold values that have already parsed, so these
                    // conversions do not throw for the cleaned input.
                    info.Member_Discount = decimal.Parse(discounts);
                    info.Member_Price = decimal.Parse(prices);

                    infos.Add(info);
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // All levels are sent in one call; a false result returns false with errorInfo
                // left empty.
                bool result = this.itemDiscount.Update(infos);

                if (result)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// 批量取消项目会员折扣设置
        /// </summary>
        private bool Clear(out string errorInfo)
        {
            errorInfo = string.Empty;

            string itemCode = null;

            try
            {
                // The item code comes from the posted hidden field, not the query string, and the
                // clear is scoped by both shop code and item code.
                itemCode = Request.Form["hfKey"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                //删除
                bool isDeleteSuccess = this.itemDiscount.Clear(base.ShopCode, itemCode);

                if (isDeleteSuccess)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
