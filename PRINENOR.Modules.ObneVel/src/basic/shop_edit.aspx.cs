/*
 * Serves the shop add/edit form both as a page and as an AJAX endpoint. When the query string
 * carries act=add or act=update, Page_Load hands off to Add or Update and then stops. Those
 * methods read the posted text boxes, HTML-encode them, require a name and pass the record to
 * ShopDict, and the result is answered through ResponseOk or ResponseError. Without act, a
 * shopcode in the query string turns on edit mode, and the first load fills the boxes from the
 * stored record and writes its code into hfKey. Update later reads hfKey back to find the record.
 * The shopInfo and shopDict fields are shared by all of these paths.
 */
using System;
using System.Web;
using System.Web.UI;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;
using static PRINENOR.FX.Core.SystemInfo;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class shop_edit : BasePage_Edit
    {
        #region 页面加载

        /// <summary>
        /// Stays 0 for a new shop and becomes 1 only when the query string has a non-empty
        /// shopcode.
        /// </summary>
        public int editMode=0;
        private string shopcode;
        /// <summary>
        /// Replaced wholesale by GetEntity in edit mode, by a fresh object in Add and by the loaded
        /// record in Update, so it holds whichever record the current request works on.
        /// </summary>
        public ShopDictInfo shopInfo = new ShopDictInfo();
        private ShopDict shopDict = new ShopDict();
        protected void Page_Load(object sender, EventArgs e)
        {
            #region 是否是AJAX请求

            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool succeeded = false;
                string errorInfo = null;
                // Any act other than add or update leaves succeeded false and errorInfo null,
                // which leads to the unknown-parameter message below.
                switch (act)
                {
                    case "add":
                        
                        {
                            succeeded = Add(out errorInfo);
                            break;
                        }
                    case "update":
                        {
                          
                            succeeded = Update(out errorInfo);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
                if (succeeded)
                {
                    base.ResponseOk();
                }
                else
                {

                    // Add and Update always assign errorInfo, but a business-layer failure that
                    // returns an empty reason also arrives here empty and gets this text.
                    if(string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act="+act;
                    }

                    base.ResponseError(errorInfo);
                }
                // Returning here keeps an AJAX request from running the display code below.
                return;

            }

            #endregion

            #region 编辑时，显示数据

             shopcode = context.GetStringFromQueryString("shopcode");
             
            if (!string.IsNullOrEmpty(shopcode))
            {
                editMode = 1;
            }

            // The record is loaded only on the first GET in edit mode; on postbacks the text boxes
            // keep their posted values.
            if (!Page.IsPostBack && editMode ==1   )
            {
                shopInfo = shopDict.GetEntity(shopcode);
                // A missing record is recognised by an empty Shop_Code on the returned entity.
                // Response.End stops the page before the boxes are filled.
                if (string.IsNullOrEmpty(shopInfo.Shop_Code))
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }          
                // Add and Update store these fields HTML-encoded, so they are decoded before being
                // shown for editing.
                this.txtShopName.Text = StringHelper.HtmlDecode(shopInfo.Shop_Name);
                this.txtShopPhone.Text = StringHelper.HtmlDecode(shopInfo.Shop_Phone);
                this.txtShopAddress.Text = StringHelper.HtmlDecode(shopInfo.Shop_Address);
                // The hidden field carries the code back to the server, where Update reads it as
                // its key.
                hfKey.Value = shopInfo.Shop_Code.ToString();       //编码值
            }

            #endregion
        }

        #endregion

        #region Add


        /// <summary>
        /// 添加新记录
        /// </summary>
        /// <param name="errorInfo">错误信息</param>
        /// <returns>操作成功返回true，否则返回false</returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            // An empty condition counts every shop. For example, with a limit of 3 and 3 shops
            // already stored, the count reaches the limit and the add is refused.
            int shopCount = shopDict.GetDataListCnt("");
            if (shopCount >= SoftInfo.LimitMaxShopCount)
            {
                errorInfo = "该版本的软件最多只能添加 " + SoftInfo.LimitMaxShopCount + " 个门店！";
                return false;
            }
            // A new object is used so that nothing from an earlier record carries into the insert.
            shopInfo = new ShopDictInfo();
            try
            {
                shopInfo.Shop_Name = StringHelper.HtmlEncode(Request.Form["txtShopName"]);
                shopInfo.Shop_Phone = StringHelper.HtmlEncode(Request.Form["txtShopPhone"]);
                shopInfo.Shop_Address = StringHelper.HtmlEncode(Request.Form["txtShopAddress"]);
                // The name is checked after encoding. A missing or empty form field fails here
                // with the 01|-prefixed field message.
                if (string.IsNullOrEmpty(shopInfo.Shop_Name))
                {
                    errorInfo = "01|[门店名称]该项不能为空!";
                    return false;
                }
            }
            catch (Exception err)
            {
                errorInfo = "数据赋值及校验失败：" + err.Message;
                return false;
            }

            try
            {
                // New shops always start enabled; "d" stores the enum's numeric value as a string.
                shopInfo.Status = ShopStatus.Enabled.ToString("d");
                string errInfo = null;
                // ShopDict.Add gives its own reason in errInfo, and that reason is passed up
                // unchanged on failure.
                bool added = shopDict.Add(shopInfo, out errInfo);

                if (added)
                {
                    return true;
                }
                errorInfo = errInfo;
                return false;
            }
            catch (Exception err)
            {
                errorInfo = "执行添加时发生异常：" + err.Message;
                return false;
            }
        }



        #endregion

        #region Update


        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="errorInfo">错误信息</param>
        /// <returns>操作成功返回true，否则返回false</returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            string keyId = Request.Form["hfKey"];
            
            string oldShopName;
            
            try
            {
                // The existing record is loaded first so that fields this form does not post keep
                // their stored values when the record is written back.
                shopInfo = this.shopDict.GetEntity(keyId);
            }
            catch (Exception err)
            {
                errorInfo = "获取源数据失败：" + err.Message;
                return false;
            }
            // The name is kept before the form values overwrite it, because ShopDict.Update takes
            // both the edited record and the previous name.
            oldShopName = shopInfo.Shop_Name;
            //a、数据整理与验证
            try
            {
                shopInfo.Shop_Name = StringHelper.HtmlEncode(Request.Form["txtShopName"]);
                shopInfo.Shop_Phone = StringHelper.HtmlEncode(Request.Form["txtShopPhone"]);
                shopInfo.Shop_Address = StringHelper.HtmlEncode(Request.Form["txtShopAddress"]);
                if (string.IsNullOrEmpty(shopInfo.Shop_Name))
                {
                    errorInfo = "01|[门店名称]该项不能为空!";
                    return false;
                }
            }
            catch (Exception err)
            {
                errorInfo = "数据赋值及校验失败：" + err.Message;
                return false;
            }
            //b、执行更新
            try
            {
                string errInfo = null;
                bool updated = shopDict.Update(shopInfo, oldShopName, out errInfo);
                if (updated)
                {
                    return true;
                }
                else
                {
                    errorInfo = errInfo;
                    return false;
                }
            }
            catch (Exception err)
            {
                errorInfo = "执行更新时发生异常：" + err.Message;
                return false;
            }
        }

        #endregion
    }
}
