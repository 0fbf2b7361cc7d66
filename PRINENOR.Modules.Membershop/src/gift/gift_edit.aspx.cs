/*
 * Serves both the gift add/edit form and its save handler. A request with an "act" query value
 * ("add" or "update") builds a GiftInfo from posted form fields and validates it. Add or Update
 * then saves it through the Gift business object, and the page answers with ResponseOk or
 * ResponseError without rendering the form. A plain request reads RID to choose add mode (editMode
 * 0) or edit mode (1). On the first GET it fills the category list and item code and, when
 * editing, fills the controls from the stored record. The hidden fields hfShopCode and hfKey carry
 * the shop code and record id from the form to Add and Update. Text is HtmlEncoded on save and
 * HtmlDecoded on display.
 */
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.WebBase;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Controls;
using PRINENOR.Utils;
using Dalrora.UPMS.API;
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Data.OleDb;
namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_edit : BasePage_Edit
    {

        /// <summary>
        /// Holds either the record loaded for display in edit mode or the entity built from the
        /// post in Add or Update.
        /// </summary>
        public GiftInfo giftInfo = new GiftInfo();
        /// <summary>
        /// 0 means adding a new gift. 1 means editing the record named by RID; it is set only when
        /// RID is present.
        /// </summary>
        public int editMode;

        /// <summary>
        /// 主键ID
        /// </summary>
        private int RID;

        /// <summary>
        /// 礼品BLL
        /// </summary>
        private Gift gift = new Gift();

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                // Lowercasing lets "Add" and "ADD" match the cases below.
                act = act.ToLower();

                string errorInfo = null;
                bool isSuccess = false;
                // An act matching neither case leaves isSuccess false and errorInfo null, which
                // leads to the unknown-parameter message below.
                switch (act)
                {
                    case "add":
                        isSuccess = Add(out errorInfo);
                        break;
                    case "update":
                        isSuccess = Update(out errorInfo);
                        break;
                }

                if (isSuccess)
                {
                    ResponseOk();
                }
                else
                {
                    // Null or empty errorInfo is replaced with the unknown act message, which
                    // names the act that was received.
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }

                // The save response is complete, so normal form setup must not run after it.
                return;
            }

            // A value of -1 is treated as "no RID in the query string", which keeps the page in
            // add mode.
            RID = context.GetIntFromQueryString("RID");
            if (RID != -1)
            {
                editMode = 1;
            }

            if (!Page.IsPostBack)
            {

                if (editMode == 0)
                {
                    // An absent shopcode defaults to "000", the global dictionary. Any other value
                    // must be "000" or the current user's ShopCode, or the response ends here.
                    string shopCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopcode"]);
                    if (string.IsNullOrEmpty(shopCode))
                    {
                        shopCode = "000";
                    }
                    else
                    {
                        if (shopCode != "000" && shopCode != this.ShopCode)
                        {
                            Response.Write("参数shopcode的值无效！");
                            Response.End();
                        }
                    }
                    // The shop code is stored in a hidden field so that the later "add" post can
                    // read it from Request.Form.
                    this.hfShopCode.Value = shopCode;
                    // Adding to the global ("000") dictionary requires the global data privilege.
                    // Without it the page writes a message and stops.
                    if (shopCode == "000")
                    {
                        //全局的
                        if (!Privilege.HasGlobalDataPrivs(UserID))
                        {
                            Response.Write("您没有管理全局礼品字典的权限！");
                            Response.End();
                            return;
                        }
                    }
                    else
                    {
                        // Only a store-level shop code with SoftType "2" gets the "(本店)" suffix on
                        // the title.
                        if (SystemInfo.SoftInfo.SoftType == "2")
                        {
                            lblFormTitle.Text += "(本店)";
                        }
                    }
                }
                // Only categories whose Status equals the Enabled value are offered, ordered by
                // Category_Code. The list shows Category_Name and posts Category_Code.
                DataTable dtCategory = new GiftCategory().GetDataList("Status='" + ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Enabled).ToString("d") + "'", "Category_Code ASC");
                this.ddlCategory.DataSource = dtCategory;
                this.ddlCategory.DataTextField = "Category_Name";
                this.ddlCategory.DataValueField = "Category_Code";
                this.ddlCategory.DataBind();

                // The creation mode is copied to a hidden field for the page. Mode "2" pre-fills a
                // new code from GetNewItemCode; any other mode leaves the box empty for manual
                // entry.
                hfItemCodeCreateType.Value = SystemConfig.BizConfigInfo.ItemCode_CreateType;
                if (SystemConfig.BizConfigInfo.ItemCode_CreateType == "2")
                {
                    this.txtItemCode.Text = gift.GetNewItemCode(SystemConfig);
                }
                else
                {
                    this.txtItemCode.Text = "";
                }

                if (editMode == 1)
                {
                    // A returned entity with RID 0 is treated as not found, and the response ends.
                    giftInfo = gift.GetEntity(RID);
                    if (giftInfo.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    try
                    {
                        // FindByValue returns null when the stored value is not among the items.
                        // Setting Selected on null throws, and the catch leaves nothing selected.
                        this.rbnItemType.ClearSelection();
                        this.rbnItemType.Items.FindByValue(giftInfo.Item_Type).Selected = true;
                    }
                    catch
                    {
                        this.rbnItemType.SelectedIndex = -1;
                    }
                    // Stored text was HtmlEncoded by Add or Update, so it is decoded before
                    // display. The code box is disabled because Update never reads Item_Code from
                    // the form.
                    this.txtItemCode.Text = StringHelper.HtmlDecode(giftInfo.Item_Code);
                    this.txtItemCode.Enabled = false;
                    this.txtItemName.Text = StringHelper.HtmlDecode(giftInfo.Item_Name);
                    this.txtInputCode.Text = StringHelper.HtmlDecode(giftInfo.Input_Code);

                    try
                    {
                        this.ddlCategory.ClearSelection();
                        this.ddlCategory.Items.FindByValue(giftInfo.Category_Code).Selected = true;
                    }
                    catch
                    {
                        this.ddlCategory.SelectedIndex = -1;
                    }

                    this.txtUnit.Text = StringHelper.HtmlDecode(giftInfo.Unit);
                    // The unit is written both to the text box and to a hidden companion field.
                    this.txtUnit_hiddenValue.Value = StringHelper.HtmlDecode(giftInfo.Unit);
                    this.txtRemark.Text = StringHelper.HtmlDecode(giftInfo.Remark);
                    this.txtCostPoints.Text = giftInfo.Cost_Points.ToString();
                    this.txtItemImage.Text = giftInfo.Item_Image.ToString();

                    try
                    {
                        this.ddlAutoStockManage.ClearSelection();
                        this.ddlAutoStockManage.Items.FindByValue(giftInfo.Is_Auto_StockManage).Selected = true;
                    }
                    catch
                    {
                        this.ddlAutoStockManage.SelectedIndex = -1;
                    }
                    // hfKey carries the record id back in the "update" post, where Update parses
                    // it.
                    this.hfKey.Value = giftInfo.RID.ToString();

                    // The title is replaced last, so in edit mode it overrides any earlier text.
                    lblFormTitle.Text = "修改礼品";
                }
            }
        }

        #region Add

        /// <summary>
        /// 执行添加
        /// </summary>
        /// <param name="errorInfo">错误信息</param>
        /// <returns>true:成功 false:失败</returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            //给实体赋值，并校验值的合法性
            giftInfo = new GiftInfo();
            // Any exception while reading or checking fields, such as a failed int.Parse, is
            // reported as an assignment/validation failure.
            try
            {
                this.giftInfo.Shop_Code = this.Request.Form["hfShopCode"];
                // The shop code comes from the posted hidden field. The global privilege is
                // checked again at save time, not only when the form is shown.
                if (this.giftInfo.Shop_Code == "000" && !Privilege.HasGlobalDataPrivs(UserID))
                {
                    errorInfo = "您没有管理全局礼品字典的权限！";
                    return false;
                }
                this.giftInfo.Item_Type = this.Request.Form["rbnItemType"];
                this.giftInfo.Item_Code = StringHelper.HtmlEncode(this.Request.Form["txtItemCode"]);
                this.giftInfo.Item_Name = StringHelper.HtmlEncode(this.Request.Form["txtItemName"]);
                // ASCII commas become full-width commas, so "a,b" is stored as "a，b". The unit
                // gets the same treatment below.
                this.giftInfo.Item_Name = this.giftInfo.Item_Name.Replace(",", "，");
                this.giftInfo.Input_Code = StringHelper.HtmlEncode(this.Request.Form["txtInputCode"]);
                this.giftInfo.Unit = StringHelper.HtmlEncode(this.Request.Form["txtUnit"]);
                this.giftInfo.Unit = this.giftInfo.Unit.Replace(",", "，");
                this.giftInfo.Category_Code = StringHelper.HtmlEncode(this.Request.Form["ddlCategory"]);
                this.giftInfo.Remark = StringHelper.HtmlEncode(this.Request.Form["txtRemark"]);
                // A blank or non-numeric value throws here and is caught below. Zero passes the
                // later check; only negatives are rejected.
                this.giftInfo.Cost_Points = int.Parse(this.Request.Form["txtCostPoints"]);
                this.giftInfo.Item_Image = StringHelper.HtmlEncode(this.Request.Form["txtItemImage"]);
                this.giftInfo.Is_Auto_StockManage = this.Request.Form["ddlAutoStockManage"];
                // The description is stored as posted, without the HtmlEncode applied to the other
                // text fields.
                giftInfo.Item_Desc = this.Request.Form["txtContent"];
                //校验

                //项目类型
                if (string.IsNullOrEmpty(this.giftInfo.Item_Type))
                {
                    // Validation messages start with "01|", and the first failing field stops the
                    // checks.
                    errorInfo = "01|[项目类型]该项不能为空!";
                    return false;
                }
                //项目编码
                if (string.IsNullOrEmpty(this.giftInfo.Item_Code))
                {
                    errorInfo = "01|[项目编码]该项不能为空!";
                    return false;
                }
                //项目名称
                if (string.IsNullOrEmpty(this.giftInfo.Item_Name))
                {
                    errorInfo = "01|[项目名称]该项不能为空!";
                    return false;
                }
                //输入码
                if (string.IsNullOrEmpty(this.giftInfo.Input_Code))
                {
                    errorInfo = "01|[输入码]该项不能为空!";
                    return false;
                }
                //计量单位
                if (string.IsNullOrEmpty(this.giftInfo.Unit))
                {
                    errorInfo = "01|[计量单位]该项不能为空!";
                    return false;
                }
                //店内兑换分值
                if (this.giftInfo.Cost_Points < 0)
                {
                    errorInfo = "01|[店内兑换分值]该项必须为正整数!";
                    return false;
                }
                //自动库存管理
                if (string.IsNullOrEmpty(this.giftInfo.Is_Auto_StockManage))
                {
                    errorInfo = "01|[自动库存管理]必须选择一项!";
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // The system sets Status, creation time and operator here, not from the form. A
                // new gift always starts Enabled.
                this.giftInfo.Status = ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Enabled).ToString("d"); //状态
                this.giftInfo.Create_Date = DateTime.Now; //创建时间
                this.giftInfo.Operator_Code = this.EmployeeID; //操作人工号
                this.giftInfo.Operator_Name = this.EmployeeName; //操作人姓名

                string nRet = null;
                // The business object returns false with its reason in nRet, which becomes the
                // error shown to the user.
                bool isSuccess = this.gift.Add(this.giftInfo, out nRet);
                if (isSuccess)
                {
                    return true;
                }
                else
                {
                    errorInfo = nRet;
                    return false;
                }


            }
            catch (System.Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// 执行更新
        /// </summary>
        /// <param name="errorInfo">错误信息</param>
        /// <returns>true:成功 false:失败</returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The record id posted back from hfKey. If it is missing or not numeric, int.Parse
            // throws and the catch below reports it.
            string key = this.Request.Form["hfKey"];
            string Item_Name = null;
            string Item_Type = null;

            try
            {
                giftInfo = gift.GetEntity(int.Parse(key));
            }
            catch (System.Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // The stored name and type are kept before the form values overwrite them, because
            // gift.Update receives both the old and the new values.
            Item_Name = giftInfo.Item_Name;
            Item_Type = giftInfo.Item_Type;

            //给实体赋值，并校验值的合法性
            try
            {
                // Shop_Code, Item_Code, Status, Create_Date and operator fields are not assigned
                // here, so they keep the values loaded from the database.
                this.giftInfo.Item_Type = this.Request.Form["rbnItemType"]; //项目类型
                this.giftInfo.Item_Name = StringHelper.HtmlEncode(this.Request.Form["txtItemName"]); //项目名称
                this.giftInfo.Input_Code = StringHelper.HtmlEncode(this.Request.Form["txtInputCode"]); //输入码
                this.giftInfo.Unit = StringHelper.HtmlEncode(this.Request.Form["txtUnit"]); //计量单位
                this.giftInfo.Category_Code = StringHelper.HtmlEncode(this.Request.Form["ddlCategory"]); //类别编码
                this.giftInfo.Remark = StringHelper.HtmlEncode(this.Request.Form["txtRemark"]); //备注
                this.giftInfo.Cost_Points = int.Parse(this.Request.Form["txtCostPoints"]); //店内兑换分值
                this.giftInfo.Item_Image = StringHelper.HtmlEncode(this.Request.Form["txtItemImage"]); //礼品图片名称
                this.giftInfo.Is_Auto_StockManage = this.Request.Form["ddlAutoStockManage"]; //自动库存管理
                giftInfo.Item_Desc = this.Request.Form["txtContent"];
                //校验

                //项目类型
                if (string.IsNullOrEmpty(this.giftInfo.Item_Type))
                {
                    errorInfo = "01|[项目类型]该项不能为空!";
                    return false;
                }
                //项目编码
                if (string.IsNullOrEmpty(this.giftInfo.Item_Code))
                {
                    errorInfo = "01|[项目编码]该项不能为空!";
                    return false;
                }
                //项目名称
                if (string.IsNullOrEmpty(this.giftInfo.Item_Name))
                {
                    errorInfo = "01|[项目名称]该项不能为空!";
                    return false;
                }
                //输入码
                if (string.IsNullOrEmpty(this.giftInfo.Input_Code))
                {
                    errorInfo = "01|[输入码]该项不能为空!";
                    return false;
                }
                //计量单位
                if (string.IsNullOrEmpty(this.giftInfo.Unit))
                {
                    errorInfo = "01|[计量单位]该项不能为空!";
                    return false;
                }
                //店内兑换分值
                if (this.giftInfo.Cost_Points < 0)
                {
                    errorInfo = "01|[店内兑换分值]该项必须为正整数!";
                    return false;
                }
                //自动库存管理
                if (string.IsNullOrEmpty(this.giftInfo.Is_Auto_StockManage))
                {
                    errorInfo = "01|[自动库存管理]必须选择一项!";
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string nRet = null;
                // The old name and type go alongside the edited entity. A false return carries its
                // reason out through nRet.
                bool isSuccess = gift.Update(this.giftInfo, Item_Name, Item_Type, out nRet);
                if (isSuccess)
                {
                    return true;
                }
                else
                {
                    errorInfo = nRet;
                    return false;
                }


            }
            catch (System.Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion
    }
}
