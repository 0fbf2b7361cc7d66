/*
 * Adds a new shop gift record or edits an existing one. When the query string carries act, the
 * request is handled as AJAX. add and update read the posted form fields, validate them, save
 * through the Gift business object, and answer with ResponseOk or ResponseError. getstock writes
 * the shop's stock for one item code. Without act, the page reads RID: any value other than -1
 * turns on edit mode, and on first load the form is filled from the stored gift and its dictionary
 * entry. The giftInfo field is shared state: Page_Load fills it for display, and Add and Update
 * replace it with the entity they save.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;

namespace PRINENOR.Modules.Membershop.giftshop
{
	/// <summary>
    /// 【礼品自助兑换平台】礼品-编辑
    /// </summary>
    public class gift_edit : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
	{
        #region 成员变量

        /// <summary>
        /// Starts as an empty entity, so it is never null before edit mode loads the stored record.
        /// </summary>
        public PRINENOR.Modules.Membershop.Core.Models.GiftShop.GiftInfo giftInfo = new PRINENOR.Modules.Membershop.Core.Models.GiftShop.GiftInfo();
        /// <summary>
        /// Set only in edit mode on first load, looked up by the stored gift's item code; otherwise
        /// it stays null.
        /// </summary>
        public PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo giftDictInfo; //积分商城-礼品字典-礼品实体类
        private Gift gift = new Gift();
        /// <summary>
        /// 0 means a new gift is being added; set to 1 when the query string RID is not -1.
        /// </summary>
        public int editMode;
        /// <summary>
        /// Compared against -1, which the code treats as no record requested.
        /// </summary>
        private int RID;
        #endregion

        #region 页面控件

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected PRINENOR.Controls.TextBox txtItemName;
        protected System.Web.UI.WebControls.HiddenField txtItemName_hiddenValue;
        protected PRINENOR.Controls.TextBox txtItemStockCount;
        protected PRINENOR.Controls.TextBox txtCostPoints;
        protected PRINENOR.Controls.TextBox txtStockCount;
        protected System.Web.UI.WebControls.RadioButtonList rblIsReleased;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected System.Web.UI.WebControls.HiddenField hfShopCode;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
        #endregion

        /// <summary>
        /// 礼品-编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {           
            #region 解析AJAX请求

            // A non-empty act means an AJAX call, and every branch below ends with return. The
            // page-filling code after this block therefore never runs for these calls.
            var act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act)) 
            {
                // Lowercased so that values such as "Add" or "UPDATE" still match the cases.
                act = act.ToLower();
                bool ifSucceed = false;
                string errorInfo = null;

                // An act value that matches no case leaves ifSucceed false, so it falls through to
                // the error branch.
                switch (act)
                {
                    case "add":
                        ifSucceed = Add(out errorInfo);
                        break;
                    case "update":
                        ifSucceed = Update(out errorInfo);
                        break;
                    // getstock writes and ends its own response, so it returns before the shared
                    // ResponseOk/ResponseError handling.
                    case "getstock":
                        this.GetStock();
                        return;                   
                }

                //AJAX返回操作结果
                if (ifSucceed)
                {
                    ResponseOk();
                }
                else
                {
                    // For add and update, the message set by the method is sent. Only unknown
                    // actions get the generic text, e.g. act=delete gives "未知的参数值：act=delete".
                    if (act != "add" && act != "update")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }

                    ResponseError(errorInfo);
                }

                return;
            }


            #endregion

            RID = context.GetIntFromQueryString("RID");

            if (RID != -1)
                editMode = 1;

            // The form is filled only on the first GET, so values posted back by the user are not
            // overwritten.
            if (!Page.IsPostBack)
            {
                if (editMode == 1)
                {
                    //取当前要修改的单品实体
                    giftInfo = gift.GetEntity(RID);
                    // A loaded entity with RID 0 is treated as a missing record. Response.End
                    // stops the page before any field is filled.
                    if (giftInfo.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    //积分商城-礼品字典
                    giftDictInfo = new PRINENOR.Modules.Membershop.Core.Business.Basic.Gift().GetEntityByCode(giftInfo.Item_Code);


                    // The dictionary entry supplies the display name, and the hidden field keeps
                    // the item code. The name box is disabled because Update never reads the item
                    // code from the form, so the gift's item stays fixed.
                    txtItemName.Text = StringHelper.HtmlDecode(giftDictInfo.Item_Name);
                    txtItemName_hiddenValue.Value = giftDictInfo.Item_Code;
                    txtItemName.Enabled = false;

                    txtCostPoints.Text = StringHelper.HtmlDecode(Convert.ToInt32(giftInfo.Cost_Points).ToString());
                   
                    // Convert.ToInt32 on a decimal rounds to the nearest integer, with halves
                    // going to the even number. So a stock of 12.5 shows as 12 and 13.5 shows as
                    // 14.
                    txtStockCount.Text = StringHelper.HtmlDecode(Convert.ToInt32(giftInfo.Stock_Count).ToString());
                
                    try
                    {
                        rblIsReleased.ClearSelection();
                        // FindByValue returns null when no item has that value. The resulting
                        // exception is swallowed, which leaves no option selected.
                        rblIsReleased.Items.FindByValue(giftInfo.Is_Released).Selected = true;
                    }
                    catch { }

                    // The hidden key carries the RID to Update, which reads it back from the
                    // posted form.
                    hfKey.Value = giftInfo.RID.ToString();
                    lblFormTitle.Text = "修改礼品";  
                }
            }

        }



        #region AJAX
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            //数据实体赋值及校验
            this.giftInfo = new GiftInfo();
            try
            {
                // The item code comes from the hidden field filled by the item picker, not from
                // the visible name box. It is HTML-encoded before the checks below.
                this.giftInfo.Item_Code = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtItemName_hiddenValue"]);//商品编码              
                // int.Parse and decimal.Parse throw on empty or non-numeric input, e.g. "abc". The
                // catch below turns that into a "数据赋值及校验失败" message.
                this.giftInfo.Cost_Points = int.Parse(Request.Form["txtCostPoints"]);//兑换分值
                this.giftInfo.Stock_Count = decimal.Parse(Request.Form["txtStockCount"]);//库存数量
                this.giftInfo.Is_Released = Request.Form["rblIsReleased"];//是否发布

                if (string.IsNullOrEmpty(this.giftInfo.Item_Code))
                {
                    errorInfo = "01|必须指定礼品!";
                    return false;
                }

                // Only negative values are rejected, so 0 points passes this check.
                if (this.giftInfo.Cost_Points < 0)
                {
                    errorInfo = "01|[兑换分值]该项必须为正整数!";
                    return false;
                }
                if (this.giftInfo.Stock_Count < 0)
                {
                    errorInfo = "01|[库存数量]该项不能为小于0的数字!";
                    return false;
                }



            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #region 业务校验

            //校验是否已经添加了礼品图片
            //积分商城-礼品字典
            PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo giftDictInfo;

                try
                {
                    // Business check: the dictionary entry for this item code must have an image.
                    // Otherwise the gift is refused and the message names the item.
                    giftDictInfo = new PRINENOR.Modules.Membershop.Core.Business.Basic.Gift().GetEntityByCode(this.giftInfo.Item_Code);

                    if (string.IsNullOrEmpty(giftDictInfo.Item_Image))
                    {
                        errorInfo = "01|没有为 " + giftDictInfo.Item_Name + " 上传图片，不能添加到自助兑换平台!";
                        return false;
                    }

                }
                catch (Exception e)
                {
                    errorInfo = "业务校验失败：" + e.Message;
                    return false;
                }

            #endregion
                try
                {
                    // Add_Date is stamped only after all checks pass, immediately before saving.
                    this.giftInfo.Add_Date = DateTime.Now;

                    string innererrorInfo = null;

                    // On failure, the business layer's own message is passed back unchanged.
                    bool ifSuccess = gift.Add(this.giftInfo, out innererrorInfo);

                    if (ifSuccess)
                    {
                        return true;
                    }
                    else
                    {
                        errorInfo = innererrorInfo;
                        return false;
                    }

                }
                catch (Exception e)
                {
                    errorInfo = "执行添加时发生异常：" + e.Message;
                    return false;
                }

        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The record key comes from the hidden field set in edit mode. A missing or
            // non-numeric value makes int.Parse throw, which is reported as "获取源数据失败".
            string pKey = Request.Form["hfKey"];
            //获取门店礼品实体
                try
                {

                    this.giftInfo = gift.GetEntity(int.Parse(pKey));
                }
                catch (Exception e)
                {
                    errorInfo = "获取源数据失败：" + e.Message;
                    return false;
                }
                //数据实体赋值及校验
                try
                {
                    // Only points, stock and release flag are overwritten from the form. The item
                    // code and every other field keep the stored values.
                    this.giftInfo.Cost_Points = int.Parse(Request.Form["txtCostPoints"]);//兑换分值
                    this.giftInfo.Stock_Count = decimal.Parse(Request.Form["txtStockCount"]);//库存数量
                    this.giftInfo.Is_Released = Request.Form["rblIsReleased"];//是否发布

             
                    // Item_Code here comes from the stored record, not from the form.
                    if (string.IsNullOrEmpty(this.giftInfo.Item_Code))
                    {
                        errorInfo = "01|必须指定礼品!";
                        return false;
                    }

                    if (this.giftInfo.Cost_Points < 0)
                    {
                        errorInfo = "01|[兑换分值]该项必须为正整数!";
                        return false;
                    }
                    if (this.giftInfo.Stock_Count < new decimal(0))
                    {
                        errorInfo = "01|[库存数量]该项不能为小于0的数字!";
                        return false;
                    }

                    

                }
                catch (Exception e)
                {
                    errorInfo = "数据赋值及校验失败：" + e.Message;
                    return false;
                }
                            

            #region 执行数据更新

                try
                {
                    string innererrorInfo = null;

                    // On failure, the business layer's message is returned as errorInfo.
                    bool ifSuccess = gift.Update(this.giftInfo, out innererrorInfo);

                    if (ifSuccess)
                    {
                        return true;
                    }
                    else
                    {
                        errorInfo = innererrorInfo;
                        return false;
                    }
                }
                catch (Exception e)
                {
                    errorInfo = "执行更新时发生异常：" + e.Message;
                    return false;
                }
            #endregion



        }
        #endregion

        #region 取库存
        private void GetStock()
        {
            // Starts at 0, so a missing record or any exception in the lookup writes "0".
            decimal StockCount = 0.0m;

            string itemCode = Request.QueryString["itemcode"];
            try
            {
                //取门店礼品实体
                //积分商城-礼品-一个门店的库存 实体
                var info = new PRINENOR.Modules.Membershop.Core.Business.Gift.Stock().GetEntity(base.ShopCode, itemCode);

                StockCount = info.Stock_Count;
            }
            catch (Exception)
            { }

            // Writes the decimal as plain text and ends the response, so no page markup follows
            // it.
            Response.Write(StockCount);
            Response.End();
        }
        #endregion
	}
}
