/*
 * Serves a unit-dictionary record in two ways: when the query string carries act, it reads the
 * posted form, saves a new or existing record through UnitDict and answers with ResponseOk or
 * ResponseError; otherwise it shows the edit form. In edit mode the first load fills the text
 * boxes and the hfKey hidden field from the stored record. Update later reads hfKey back to find
 * which record to change. Add and Update share the same steps: HTML-encode the inputs, upper-case
 * the input code, require a unit name, then hand the entity to UnitDict.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;

namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class unit_edit : WebBase.BasePage_Edit
    {
        /// <summary>
        /// Holds the record being shown or saved; Add replaces it with a new entity and Update
        /// replaces it with the stored one before overwriting its fields.
        /// </summary>
        public Core.Model.Basic.UnitDictInfo unitInfo = new Core.Model.Basic.UnitDictInfo();

        /// <summary>
        /// 流程标志（1=编辑；0=新增）
        /// </summary>
        public int editMode;

        /// <summary>
        /// Record id from the rid query value; -1 is taken as "no record", which leaves editMode at
        /// 0 (add).
        /// </summary>
        private int RID;

        /// <summary>
        /// Business object used for every read and write on this page.
        /// </summary>
        private Core.Business.Basic.UnitDict unit = new Core.Business.Basic.UnitDict();

        protected void Page_Load(object sender, EventArgs e)
        {
            // A save request always returns inside this branch, so the form setup below never runs
            // for it.
            string actValue = this.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actValue))
            {
                actValue = actValue.ToLower();
                bool rslt = false;
                string errorInfo = null;
                // The value is lower-cased first, so act=Update reaches the update case; any other
                // value leaves rslt false and reports the unknown value.
                switch (actValue)
                {
                    case "add":
                        rslt = Add(out errorInfo);
                        break;
                    case "update":
                        rslt = Update(out errorInfo);
                        break;
                    default:
                        errorInfo = "未知的参数值：act=" + actValue;
                        break;
                }

                if (rslt)
                {
                    base.ResponseOk();
                }
                else
                {
                    base.ResponseError(errorInfo);
                }
                return;
            }

            #region 初始化流程标志（新增、编辑）
            // For example ?rid=12 gives RID 12 and editMode 1, while a request without rid gives
            // -1 and stays in add mode.
            this.RID = this.context.GetIntFromQueryString("rid");
            if (this.RID != -1)
            {
                this.editMode = 1;
            }
            #endregion

            // Loading only on the first request keeps stored values from overwriting what a
            // postback submitted.
            if (!this.Page.IsPostBack)
            {
                if (this.editMode == 1)
                {
                    unitInfo = unit.GetEntity(this.RID);
                    // An empty Unit_Name is treated as "not found", and Response.End stops the
                    // page before any field is filled.
                    if (string.IsNullOrEmpty(unitInfo.Unit_Name))
                    {
                        this.Response.Write("该记录不存在或已经删除!");
                        this.Response.End();
                    }

                    // Add and Update store these values HTML-encoded, so they are decoded for
                    // editing.
                    this.txtUnitName.Text = StringHelper.HtmlDecode(unitInfo.Unit_Name);
                    this.txtInputCode.Text = StringHelper.HtmlDecode(unitInfo.Input_Code);

                    // The id travels in this hidden field and comes back to Update as
                    // Request.Form["hfKey"].
                    this.hfKey.Value = unitInfo.RID.ToString();
                }
            }
        }

        #region 添加和更新数据

        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            unitInfo = new Core.Model.Basic.UnitDictInfo();
            try
            {
                this.unitInfo.Unit_Name = StringHelper.HtmlEncode(this.Request.Form["txtUnitName"]);
                this.unitInfo.Input_Code = StringHelper.HtmlEncode(this.Request.Form["txtInputCode"]);

                // Upper-casing happens after encoding, so an input code of "kg" is saved as "KG".
                this.unitInfo.Input_Code = this.unitInfo.Input_Code.ToUpper();
                //数据校验
                if (string.IsNullOrEmpty(this.unitInfo.Unit_Name))
                {
                    errorInfo = "01|[单位名称]该项不能为空!";
                    return false;
                }
                
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            // A false result from UnitDict.Add passes its tip message on unchanged, and any
            // exception becomes a message, so the caller only ever sees true or false plus text.
            try
            {
                string tip = null;
                bool rslt = this.unit.Add(this.unitInfo, out tip);
                if (!rslt)
                {
                    errorInfo = tip;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            //获取key
            string key = this.Request.Form["hfKey"];
            string srcUnitName = string.Empty;
            try
            {
                // A missing or non-numeric hfKey makes int.Parse throw, and the update stops here
                // before any form value is read.
                unitInfo = this.unit.GetEntity(int.Parse(key));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // The stored name is kept before the form values overwrite the same object, so
            // UnitDict.Update receives both the old name and the new one.
            srcUnitName = unitInfo.Unit_Name;

            try
            {
                this.unitInfo.Unit_Name = StringHelper.HtmlEncode(this.Request.Form["txtUnitName"]);
                this.unitInfo.Input_Code = StringHelper.HtmlEncode(this.Request.Form["txtInputCode"]);

                this.unitInfo.Input_Code = this.unitInfo.Input_Code.ToUpper();
                //数据校验
                if (string.IsNullOrEmpty(this.unitInfo.Unit_Name))
                {
                    errorInfo = "01|[单位名称]该项不能为空!";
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
                string tip = null;
                // As in Add, the business layer's tip becomes the error text when it returns
                // false.
                bool rslt = this.unit.Update(this.unitInfo, srcUnitName, out tip);
                if (!rslt)
                {
                    errorInfo = tip;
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

        #endregion
    }
}
