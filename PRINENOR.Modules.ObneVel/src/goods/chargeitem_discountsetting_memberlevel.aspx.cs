/*
 * Serves a member-level discount page for one charge item and also handles its save and clear
 * commands. A request with an "act" query value is a command: "update" turns parallel
 * comma-separated form lists into clamped ChargeItemDiscountInfo rows and passes them to
 * ChargeItemDiscount.Update, and "clear" removes the item's rows for the current shop. Without
 * "act", the first load reads the item named by "itemcode", fetches its saved discount rows and
 * binds the active member levels to the repeater. GetDiscount and GetPrice look up one level's
 * saved values in those discount rows.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Security;
using PRINENOR.Utils;
using static PRINENOR.FX.Core.SystemInfo;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;


namespace PRINENOR.Modules.ObneVel.goods
{
    public class chargeitem_discountsetting_memberlevel : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblItemName;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected System.Web.UI.WebControls.HiddenField hfItemPrice;

        #region 变量


        public ChargeItemDictInfo itemInfo;

        /// <summary>
        /// Shared by the initial load and by both Update and Clear.
        /// </summary>
        private ChargeItemDiscount itemDiscount = new ChargeItemDiscount();

        /// <summary>
        /// Assigned only on a non-postback load. GetDiscount and GetPrice read its rows, so they
        /// need that load to have run first.
        /// </summary>
        private DataTable dtbItemDiscount;
        private string itemCode;

        #endregion
  
        #region Page_Load

        protected void Page_Load(object sender, System.EventArgs e)
        {
            #region 更新数据

            // A command request returns after its response, so the loading section below never
            // runs for it.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {

                act = act.ToLower();

                bool isSuccess = false;
                string errorInfo = null;

                switch (act)
                {
                    case "update":
                        isSuccess = Update(out errorInfo);
                        break;
                    case "clear":
                        isSuccess = Clear(out errorInfo);
                        break;
                }

                if (isSuccess) { this.ResponseOk(); return; }

                if (string.IsNullOrEmpty(act))
                {
                    errorInfo = "未知的参数值：act=" + act;
                }
                this.ResponseError(errorInfo);
                return;

            }
            #endregion
            
            #region 加载数据

            // Response.End stops the request when the code is missing, so the lookups below never
            // see an empty code.
            itemCode = context.GetStringFromQueryString("itemcode");
            if (string.IsNullOrEmpty(itemCode))
            {
                Response.Write("请点击左侧项目名称开始进行设置!");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                itemInfo = new PRINENOR.Modules.ObneVel.Core.Business.Goods.ChargeItemDict().GetEntityByItemCode(itemCode);
                // A null result and an entity with RID 0 both count as a missing item.
                if (itemInfo == null || itemInfo.RID == 0)
                {
                    Response.Write("该项目不存在或已经删除!");
                    Response.End();
                }

                this.lblItemName.Text = itemInfo.Item_Name;
                // Update and Clear read posted fields named hfKey and hfItemPrice, so the item
                // code and list price travel back with the form.
                this.hfKey.Value = itemCode;
                this.hfItemPrice.Value = itemInfo.Price.ToString();

                // The code is filtered here because it is concatenated straight into the filter
                // text on the next line.
                itemCode = SecurityHelper.FiltrateSqlInjectionCharacters(itemCode);
                // Level_Code is sorted as an integer, so "10" comes after "9".
                dtbItemDiscount = itemDiscount.GetDataList("Shop_Code='" + this.ShopCode + "' AND Item_Code='" + itemCode + "'", "cast(Level_Code as int) ASC");

                // Only levels whose Status equals the numeric value of MemberStatus.Normal are
                // shown, in Level_Value order.
                DataTable dtbLevel = new PRINENOR.Modules.ObneVel.Core.Business.Basic.MemberLevelDict().GetDataList("Status='" + ((int)MemberStatus.Normal).ToString("d") + "'", "Level_Value ASC");//不取停用的会员级别


                this.myRepeater.DataSource = dtbLevel;
                this.myRepeater.DataBind();
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// 获取该项目的会员折扣
        /// </summary>
        /// <param name="levelCode">会员级别代码</param>
        /// <returns></returns>
        protected string GetDiscount(string levelCode)
        {
            string theCode;
            string theDiscount;
            // The first row whose Level_Code matches exactly, case included, wins. A level with no
            // saved row gives "", so its field shows blank.
            foreach (DataRow dr in this.dtbItemDiscount.Rows)
            {
                theCode = dr["Level_Code"].ToString();
                theDiscount = dr["Member_Discount"].ToString();
                if (levelCode.Equals(theCode)) return theDiscount;
            }
            return "";
        }

        /// <summary>
        /// 获取该项目的会员价格
        /// </summary>
        /// <param name="levelCode">会员级别代码</param>
        /// <returns></returns>
        protected string GetPrice(string levelCode)
        {
            string theCode;
            string thePrice;
            // Works the same way as GetDiscount but returns Member_Price.
            foreach (DataRow dr in this.dtbItemDiscount.Rows)
            {
                theCode = dr["Level_Code"].ToString();
                thePrice = dr["Member_Price"].ToString();
                if (levelCode.Equals(theCode)) return thePrice;
            }
            return "";
        }
        /// <summary>
        /// 更新数据库数据
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            //权限提示
            if (SoftInfo.SoftLevel == "1" || SoftInfo.SoftLevel == "2" || SoftInfo.SoftLevel == "3")
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(SoftInfo.SoftLevelName);
                return false;
            }

            List<ChargeItemDiscountInfo> model = new List<ChargeItemDiscountInfo>();
            try
            {
                string itemCode = Request.Form["hfKey"];
                string levelCode = Request.Form["hfMemberLevelCode"];
                string discount = Request.Form["txtDiscount"];
                string price = Request.Form["txtPrice"];


                // The three lists are matched by position. For example, levels "1,2", discounts
                // "0.9," and prices "80,90" give level 2 an empty discount. A shorter discount or
                // price list, or a missing field, throws here or in the loop, and the outer catch
                // reports it.
                string[] levelCodeArr = levelCode.Split(',');
                string[] discountArr = discount.Split(',');
                string[] priceArr = price.Split(',');

                ChargeItemDiscountInfo itemInfo = null;
                for (int i = 0; i < levelCodeArr.Length; i++)
                {
                    string code = levelCodeArr[i];
                    string disc = discountArr[i];
                    string pri = priceArr[i];
                    itemInfo = new ChargeItemDiscountInfo();
                    // A blank or unparsable discount becomes 1, and a value above 1 is cut to 1.
                    // For example, "1.2" becomes "1" and "abc" becomes "1". Negative discounts
                    // pass unchanged.
                    if (disc.Trim().Equals("")) disc = "1";
                    try
                    {
                        decimal discactual = decimal.Parse(disc);
                        if (discactual > 1) disc = "1";
                    }
                    catch
                    {
                        disc = "1";
                    }
                    try
                    {
                        // The price is held between 0 and the posted item price. With an item
                        // price of 100, "120" becomes "100", "-5" becomes "0" and "x" becomes "0".
                        // If hfItemPrice itself cannot be parsed, the catch also sets 0.
                        decimal priceactual = decimal.Parse(pri);
                        if (priceactual < 0)
                        {
                            pri = "0";
                        }
                        else if (priceactual > decimal.Parse(Request.Form["hfItemPrice"]))
                        {
                            pri = Request.Form["hfItemPrice"];
                        }
                    }
                    catch
                    {
                        pri = "0";
                    }

                    itemInfo.Shop_Code = this.ShopCode;
                    itemInfo.Item_Code = itemCode;
                    itemInfo.Level_Code = code;
                    // After the normalisation above, both strings hold parsable numbers.
                    itemInfo.Member_Discount = decimal.Parse(disc);
                    itemInfo.Member_Price = decimal.Parse(pri);
                    model.Add(itemInfo);
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // A false result from Update returns false with errorInfo still empty.
                bool success = itemDiscount.Update(model);
                if (!success)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 清空数据库数据
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Clear(out string errorInfo)
        {
            errorInfo = string.Empty;

            string itemCode = null;
            try
            {
                // The Form indexer gives null for a missing field instead of throwing, so a null
                // code can reach Clear.
                itemCode = Request.Form["hfKey"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            

            try
            {
                // This removes the discount rows for the current shop and the posted item code.
                bool success = itemDiscount.Clear(this.ShopCode,itemCode);
                if (!success)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
