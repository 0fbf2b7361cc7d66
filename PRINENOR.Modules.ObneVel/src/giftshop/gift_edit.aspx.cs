/*
 * Serves the gift editor page in two roles. When the query string carries an act value, the page
 * handles an Ajax-style request (add, update or stock lookup) and writes a short reply instead of
 * rendering. Without act, it renders the form, and fills it from the stored record when an RID is
 * given. Add and Update both read posted fields into the shared giftInfo field, validate them and
 * pass the entity to the Gift business object; their success flag and error text are turned by
 * Page_Load into ResponseOk or ResponseError. Update depends on the hfKey hidden field that
 * Page_Load fills on the first edit-mode render, so the record key goes out with the form and
 * comes back in the post.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Model.GiftShop;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.GiftShop;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;

namespace PRINENOR.Modules.ObneVel.giftshop
{
    public partial class gift_edit : PRINENOR.Modules.ObneVel.WebBase.BasePage_Edit
    {
        /// <summary>
        /// 0 means a new record; Page_Load sets it to 1 when the query string yields an RID. It is
        /// public so the markup can read it.
        /// </summary>
        public int editMode = 0; 

        /// <summary>
        /// Public so the markup can read it; replaced by the stored dictionary entry when an
        /// existing gift is loaded.
        /// </summary>
        public GiftDictInfo giftDictInfo = new GiftDictInfo();
        public GiftInfo giftInfo = new GiftInfo();

        private Gift gift = new Gift();
        /// <summary>
        /// Holds the query-string RID; a value of -1 is treated as "no record given".
        /// </summary>
        private int RID;

        protected void Page_Load(object sender, EventArgs e)
        {
            #region act
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercasing lets "Add", "ADD" and "add" all reach the same case.
                act = act.ToLower();
                bool opResult = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":  //添加数据
                        opResult = Add(out errorInfo);
                        break;

                    case "update": //更新数据
                        opResult = Update(out errorInfo);
                        break;

                    // GetStock writes and ends the response itself, so it returns here to skip the
                    // OK/error reply below.
                    case "getstock":
                        GetStock();
                        return;

                }


                if (opResult)
                {
                    ResponseOk();
                }
                else
                {
                    // Add and Update always set errorInfo to at least an empty string, so null
                    // here means no case matched the act value.
                    if (errorInfo == null)
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                // Ends handling so an action request never falls through to the normal form
                // render.
                return;
            }
            #endregion


            RID = context.GetIntFromQueryString("RID");
            // Any result other than -1 switches the page into edit mode for that record.
            if (RID != -1)
            {
                editMode = 1;
            }



            // Loads only on the first GET, so a postback does not overwrite what the user typed.
            if (!Page.IsPostBack && editMode == 1)
            {
                giftInfo = this.gift.GetEntity(RID);

                // A returned entity whose RID is 0 is taken as not found; Response.End stops the
                // page at that point.
                if (giftInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                // The dictionary entry supplies the display name, while the hidden field keeps the
                // item code that Add reads from the post.
                giftDictInfo = new GiftDict().GetEntityByCode(giftInfo.Item_Code);

                txtItemName.Text = StringHelper.HtmlDecode(giftDictInfo.Item_Name);
                txtItemName_hiddenValue.Value = giftDictInfo.Item_Code;

                txtCostPoints.Text = Convert.ToInt32(giftInfo.Cost_Points).ToString();
                // Convert.ToInt32 on a decimal rounds to the nearest whole number, with halves
                // going to the even number: 3.5 shows as 4 and 2.5 as 2.
                txtStockCount.Text = Convert.ToInt32(giftInfo.Stock_Count).ToString();

                try
                {
                    //UI层的内部数据处理
                    rblIsReleased.ClearSelection();
                    // FindByValue returns null when no item has that value; the resulting
                    // exception is swallowed and the list is left with nothing selected.
                    rblIsReleased.Items.FindByValue(giftInfo.Is_Released).Selected = true;
                }
                catch { }

                // Update reads this hidden value from the post to know which record to load.
                hfKey.Value = giftInfo.RID.ToString();

                lblFormTitle.Text = "修改礼品";
            }
        }


        #region 添加
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            // Set to an empty string, not null, so Page_Load does not replace a real failure with
            // its unknown-act message.
            errorInfo = string.Empty;

            giftInfo = new GiftInfo();


            #region 赋值,及校验
            try
            {
                giftInfo.Item_Code = StringHelper.HtmlEncode(Request.Form["txtItemName_hiddenValue"]);
                // int.Parse and decimal.Parse throw on a missing, empty or non-numeric field; the
                // catch below turns that into an error message.
                giftInfo.Cost_Points = int.Parse(Request.Form["txtCostPoints"]);
                giftInfo.Stock_Count = decimal.Parse(Request.Form["txtStockCount"]);
                giftInfo.Is_Released = Request.Form["rblIsReleased"];


                if (string.IsNullOrEmpty(giftInfo.Item_Code))
                {
                    errorInfo = "01|必须指定礼品!";
                    return false;
                }

                // Zero passes; only negative values are rejected.
                if (giftInfo.Cost_Points < 0)
                {
                    errorInfo = "01|[兑换分值]该项必须为正整数!";
                    return false;
                }

                if (giftInfo.Stock_Count < 0)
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
            #endregion

            #region 业务校验
            try
            {
                // Checks the dictionary entry for the chosen code, because a gift can be offered
                // on the self-service redemption platform only if that entry has an image.
                GiftDictInfo dictInfo = new GiftDict().GetEntityByCode(giftInfo.Item_Code);

                if (string.IsNullOrEmpty(dictInfo.Item_Pic))
                {
                    errorInfo = "01|没有为 " + dictInfo.Item_Name + " 上传图片，不能添加到自助兑换平台!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "业务校验失败：" + ex.Message;
                return false;
            }
            #endregion

            #region 插入
            try
            {
                // The add date comes from the web server's clock, not from the form.
                giftInfo.Add_Date = DateTime.Now;

                string errInfo = null;
                // The business layer can still refuse the insert; its reason is passed back
                // unchanged.
                bool opResult = this.gift.Add(giftInfo, out errInfo);
                if (opResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = errInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }
        #endregion

        #region 覆盖更新
        /// <summary>
        /// 覆盖更新
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // This is the RID that Page_Load wrote into hfKey when the edit form was rendered.
            string modifyEntityKey = Request.Form["hfKey"];


            #region 获取源数据
            // A missing or non-numeric key makes int.Parse throw, which is reported as a failure
            // to fetch the source data.
            try
            {
                //Init Entity
                giftInfo = this.gift.GetEntity(int.Parse(modifyEntityKey));

            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            #endregion


            #region 取值 赋值 校验
            try
            {
                //赋值
                giftInfo.Cost_Points = int.Parse(Request.Form["txtCostPoints"]);
                // Item_Code is not read from the post, so an update keeps the gift's stored code;
                // the check below tests that stored value.
                giftInfo.Stock_Count = decimal.Parse(Request.Form["txtStockCount"]);
                giftInfo.Is_Released = Request.Form["rblIsReleased"];


                #region MyRegion validate
                if (string.IsNullOrEmpty(giftInfo.Item_Code))
                {
                    errorInfo = "01|必须指定礼品!";
                    return false;
                }

                if (giftInfo.Cost_Points < 0)
                {
                    errorInfo = "01|[兑换分值]该项必须为正整数!";
                    return false;
                }

                if (giftInfo.Stock_Count < 0)
                {
                    errorInfo = "01|[库存数量]该项不能为小于0的数字!";
                    return false;
                }
                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion


            #region 更新
            try
            {
                //执行更新
                string errInfo = null;
                // Overwrites the whole stored entity with the values loaded above plus the posted
                // changes.
                bool opResult = this.gift.Update(giftInfo, out errInfo);
                if (opResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = errInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }
        #endregion



        /// <summary>
        /// Writes the stock count for the current ShopCode and the itemcode query value as plain
        /// text. Any exception during the lookup leaves the written value at 0.
        /// </summary>
        private void GetStock()
        {
            decimal stock = 0.0m;

            string itemCode = Request.QueryString["itemcode"];

            try
            {
                stock = new Core.Business.Gift.Stock().GetEntity(base.ShopCode, itemCode).Stock_Count;
            }
            catch (Exception ex)
            {

            }

            // Response.End stops the request, so nothing else is added to the reply.
            Response.Write(stock);
            Response.End();
        }
    }
}
