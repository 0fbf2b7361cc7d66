/*
 * Serves the add and edit form for one spec of a charge item. A request with an act query value is
 * treated as a form submission. Add or Update reads the posted fields, validates them and passes
 * the entity to the ChargeItem facade, and the result goes back through ResponseOk or
 * ResponseError. Without act, the page reads RID and itemID from the query string. On first load
 * in edit mode it fills the form and the hidden fields, which later submissions read back as hfKey
 * and hfItemID.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// 收费项目规格添加/编辑页
    /// </summary>
    public partial class chargeitem_spec_edit : BasePage_Edit
    {
        #region Facade对象

        private ChargeItem chargeItem = new ChargeItem();

        #endregion

        /// <summary>
        /// Holds the spec being shown or saved. Add replaces it with a fresh instance and Update
        /// with the stored record.
        /// </summary>
        public ChargeItemSpecInfo specInfo = new ChargeItemSpecInfo();

        /// <summary>
        /// 1：修改 / 0：添加
        /// </summary>
        public int editMode = 0;
        /// <summary>
        /// 业务主键
        /// </summary>
        private int RID = 0;
        /// <summary>
        /// Required parent item id. A value of -1 from the query string ends the response before
        /// the form is built.
        /// </summary>
        private int itemID = 0;

        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercased so that act=Add or act=UPDATE still match the cases below.
                act = act.ToLower();

                bool isOk = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        isOk = Add(out errorInfo);
                        break;
                    case "update":
                        isOk = Update(out errorInfo);
                        break;
                    default:
                        break;
                }

                if (isOk)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    // An unmatched act leaves isOk false and errorInfo null, so the reply names
                    // the act value instead.
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                    return;
                }
            }

            // -1 is treated as absent, and any other RID switches the page to edit mode.
            RID = context.GetIntFromQueryString("RID");
            if (RID != -1)
            {
                editMode = 1;
            }
            itemID = context.GetIntFromQueryString("itemID");
            if (itemID == -1)
            {
                Response.Write("参数itemID得值无效！");
                Response.End();
            }

            if (!this.Page.IsPostBack)
            {
                // Stored so the later add submission, which reads hfItemID from the posted form,
                // gets the item id from the page and not from the query string.
                hfItemID.Value = itemID.ToString();
                if (editMode == 1)
                {
                    this.specInfo = chargeItem.GetSpecEntity(RID);
                    if (this.specInfo == null || specInfo.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    this.txtSpecCode.Text = specInfo.Spec_Code;
                    // The code is locked in edit mode. Update never reads it back, so the stored
                    // code is kept.
                    this.txtSpecCode.Enabled = false;
                    this.txtSpecValue.Text = specInfo.Spec_Value;
                    // Shown with two decimals, e.g. 12.5 appears as 12.50.
                    this.txtPrice.Text = specInfo.Spec_Price.ToString("F2");

                    this.hfKey.Value = RID.ToString();
                }
            }
        }

        #region 添加记录
        /// <summary>
        /// 添加记录
        /// </summary>
        /// <returns>成功：返回true；否则：返回false</returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            this.specInfo = new ChargeItemSpecInfo();

            try
            {
                specInfo.Spec_Code = Request.Form["txtSpecCode"];
                // Pipe characters are stripped, so "A|B" is saved as "AB". A missing field throws
                // here and is caught by the outer handler.
                specInfo.Spec_Value = Request.Form["txtSpecValue"].Replace("|", "");

                #region 单价

                try
                {
                    specInfo.Spec_Price = decimal.Parse(Request.Form["txtPrice"]);
                    // A negative price is thrown into the same catch as a parse failure, so both
                    // cases give the "not a valid number" message.
                    if (specInfo.Spec_Price < 0)
                    {
                        throw new Exception("单价为负数！");
                    }
                }
                catch
                {
                    errorInfo = "01|[单价]不是有效的数字!";
                    return false;
                }

                #endregion

                // A missing or non-numeric hidden field fails to parse and lands in the outer
                // catch with its exception message.
                var itemID = int.Parse(Request.Form["hfItemID"]);
                specInfo.ItemID = itemID;

                if (string.IsNullOrEmpty(specInfo.Spec_Code))
                {
                    errorInfo = "01|[规格编码]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(specInfo.Spec_Value))
                {
                    errorInfo = "01|[规格值]该项不能为空!";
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
                string errorTag = null;

                bool isOk = chargeItem.AddSpec(specInfo, out errorTag);

                if (isOk)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorTag;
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

        #region 更新记录
        /// <summary>
        /// 编辑记录
        /// </summary>
        /// <returns>成功：返回true；否则：返回false</returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            // The record key comes from the hidden field written on first load, not from the query
            // string.
            var RID = int.Parse(Request.Form["hfKey"]);
            string oldSpecValue = string.Empty;

            try
            {
                this.specInfo = chargeItem.GetSpecEntity(RID);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // Captured before the posted value overwrites it, because UpdateSpec receives both the
            // old and the new value.
            oldSpecValue = specInfo.Spec_Value;
            try
            {
                specInfo.Spec_Value = Request.Form["txtSpecValue"].Replace("|", "");

                #region 单价

                try
                {
                    specInfo.Spec_Price = decimal.Parse(Request.Form["txtPrice"]);
                    if (specInfo.Spec_Price < 0)
                    {
                        throw new Exception("单价为负数！");
                    }
                }
                catch
                {
                    errorInfo = "01|[单价]不是有效的数字!";
                    return false;
                }

                #endregion

                // Spec_Code is not taken from the form here, so this check tests the code of the
                // stored record.
                if (string.IsNullOrEmpty(specInfo.Spec_Code))
                {
                    errorInfo = "01|[规格编码]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(specInfo.Spec_Value))
                {
                    errorInfo = "01|[规格值]该项不能为空!";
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
                string errorTag = null;

                bool isOk = chargeItem.UpdateSpec(specInfo, oldSpecValue, out errorTag);

                if (isOk)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorTag;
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
