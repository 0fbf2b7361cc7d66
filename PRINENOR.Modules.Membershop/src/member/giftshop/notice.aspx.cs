/*
 * Edits the gift-shop notice text held under the GIFTSHOP_NOTICE key of BizConfig2. A plain first
 * request reads the config table and puts that value into content. A request with act=save,
 * matched case-insensitively, takes txtContent from the posted form, writes it with
 * UpdateConfigItemToDB and replies through ResponseOk or ResponseError. Save reports through its
 * bool whether it ran to completion and through saveStatus how the write went, and Page_Load turns
 * that pair into the reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;


using PRINENOR.Modules.Membershop.Core.Enums.GiftShop;
using PRINENOR.Modules.Membershop.WebBase;
namespace PRINENOR.Modules.Membershop.member.giftshop
{
    public partial class notice : BasePage_Edit
    {
        /// <summary>
        /// Holds the notice text; it is only set on the first, non-postback request.
        /// </summary>
        protected string content;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                #region act参数不为空时，Ajax执行操作,属性方式
                // Lowercasing lets Save, SAVE and save all reach the save case.
                act = act.ToLower();

                bool result = false;//定义处理结果
                string saveStatus = null;
                string errorInfo = null;

                switch (act)
                {
                    
                    case "save": result = Save(out saveStatus,out errorInfo); break;

                    default: break;
                }

                if (result)
                {
                    // saveStatus is "0", "1" or "2" as set by Save; result is true only when Save got
                    // past both try blocks.
                    if (saveStatus == "0")//完全失败
                    {
                        ResponseError("保存失败！");
                    }
                    else if (saveStatus == "1")//成功
                    {
                        ResponseOk();
                    }
                    else if (saveStatus == "2")//部分成功
                    {
                        ResponseError("部分设置项保存失败：<br/>" + errorInfo);
                    }
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }

                    // A failed Save has already put the exception message in errorInfo, which
                    // becomes the error reply; an act other than save leaves it null.
                    ResponseError(errorInfo);
                }
                return;
                #endregion
            }

            if (!Page.IsPostBack)
            {
                content = string.Empty;

                DataTable dtbConfigData = PRINENOR.FX.Core.Config.SystemConfig.BizConfig2.GetConfigItemDataList();
                content = this.GetConfigValue(dtbConfigData, "GIFTSHOP_NOTICE");
            }
        }

        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            // Filters the table with a DataTable expression on ConfigKey and reads ConfigValue
            // from the first match; a key with no row makes [0] throw IndexOutOfRangeException.
            return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
        }

        private bool Save(out string saveStatus, out string errorInfo)
        {
            // Starts as full failure, so an early return leaves saveStatus at 0.
            saveStatus = "0";
            errorInfo = string.Empty;
            string content = "";
            try
            {
                // The notice text comes straight from the posted txtContent field.
                content = Request.Form["txtContent"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                List<string> failure = new List<string>();//更新和插入都失败的系统配置项

                // A false return from the update counts as a partial failure (saveStatus "2"), not an
                // exception.
                if (!PRINENOR.FX.Core.Config.SystemConfig.BizConfig2.UpdateConfigItemToDB("GIFTSHOP_NOTICE", content))
                {
                    failure.Add("保存失败！");
                }
                
                // With a single config item, failure holds at most one entry, so saveStatus ends
                // as 1 on success, or 2 with that message followed by <br/>.
                if (failure.Count == 0)
                {
                    saveStatus = "1";
                      
                }
                else if (failure.Count > 0)
                {
                    saveStatus = "2";
                    foreach (string key in failure)
                    {
                        errorInfo += key + "<br/>";
                    }
                    
                }
                // true means Save ran to the end; the outcome itself is carried in saveStatus.
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
