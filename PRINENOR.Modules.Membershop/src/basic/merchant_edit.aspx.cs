/*
 * Serves the add and edit form for a merchant, plus a few small actions on it. An act query value
 * selects one of four actions: Add, Update, deleting the shop photo, or generating a new merchant
 * code. Add and Update read and validate the posted fields, hand a MerchantInfo to the Merchant
 * facade, and answer through ResponseOk or ResponseError. Without act, a merchantCode in the query
 * string switches to edit mode. On first load the category dropdown is filled before the stored
 * record is written into the controls. Text fields are HTML-encoded when saved and decoded when
 * shown, and API privileges are kept as a pipe-joined list of codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// 商家添加/编辑页
    /// </summary>
    public partial class merchant_edit : BasePage_Edit
    {
        #region Facade对象

        private Merchant merchant = new Merchant();

        #endregion

        public MerchantInfo merchantInfo = new MerchantInfo();

        /// <summary>
        /// 1：修改 / 0：添加
        /// </summary>
        public int editMode = 0;
        /// <summary>
        /// 商户编码
        /// </summary>
        private string merchantCode;
        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool isOk = false;
                string errorInfo = null;
                // act is matched as given, without lowercasing, so deleteImage and getNewCode only
                // match with that exact casing.
                switch (act)
                {
                    case "add":
                        isOk = Add(out errorInfo);
                        break;
                    case "update":
                        isOk = Update(out errorInfo);
                        break;
                    case "deleteImage":
                        // DeleteImage finishes the response itself, either by redirect or by
                        // Response.End, so the error branch after the switch is not normally
                        // reached for this action.
                        DeleteImage();
                        break;
                    case "getNewCode":
                        string newCode = string.Empty;
                        try
                        {
                            // Any failure here leaves the empty string, which is then written as
                            // the whole response.
                            newCode = merchant.GetNewMerchantCode();
                        }
                        catch { }
                        Response.Write(newCode);
                        // Response.End stops the request here, so the result handling after the
                        // switch does not run for this action.
                        Response.End();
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
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                    return;
                }
            }

            // A non-empty merchantCode means edit mode. Without one the page shows an empty add
            // form.
            merchantCode = context.GetStringFromQueryString("merchantCode");
            if (!string.IsNullOrEmpty(merchantCode))
            {
                editMode = 1;
            }

            if (!this.Page.IsPostBack)
            {
                // The dropdown is filled first because assigning SelectedValue below needs its
                // items to exist.
                LoadMerchantCategories();
                if (editMode == 1)
                {
                    this.merchantInfo = merchant.GetEntity(merchantCode);
                    // An empty code on the returned entity is read as "not found", and the
                    // response ends with that message.
                    if (string.IsNullOrEmpty(merchantInfo.Merchant_Code))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    this.txtMerchantCode.Text = merchantInfo.Merchant_Code;
                    this.txtMerchantCode.Enabled = false;

                    // Add and Update store this text HTML-encoded, so it is decoded before going
                    // into the box. Input_Code and API_Key are stored raw and shown as they are.
                    this.txtMerchantName.Text = StringHelper.HtmlDecode(merchantInfo.Merchant_Name);
                    this.txtInputCode.Text = merchantInfo.Input_Code;

                    try
                    {
                        ddlCategory.ClearSelection();
                        // A category value missing from the list makes SelectedValue throw. The
                        // empty catch leaves no selection instead of failing the page.
                        ddlCategory.SelectedValue = merchantInfo.Category_Code;

                    }
                    catch { }

                    this.txtMerchantAddress.Text = StringHelper.HtmlDecode(merchantInfo.Merchant_Address);
                    this.txtMerchantManager.Text = StringHelper.HtmlDecode(merchantInfo.Merchant_Manager);
                    this.txtMerchantPhone.Text = StringHelper.HtmlDecode(merchantInfo.Merchant_Phone);
                    this.txtBusinessHours.Text = StringHelper.HtmlDecode(merchantInfo.BusinessHours);
                    this.txtShopPhoto.Text = StringHelper.HtmlDecode(merchantInfo.Shop_Photo);
                    this.txtAPIKey.Text = merchantInfo.API_Key;
                    try
                    {
                        ckbPrivRead.Checked = false;
                        ckbPrivWrite.Checked = false;
                        // API_Privs holds codes joined by "|": "1" ticks read and "2" ticks write,
                        // so "1|2" ticks both. A null value throws on Split and leaves both boxes
                        // unchecked.
                        string[] privs = merchantInfo.API_Privs.Split('|');
                        if (privs.Contains<string>("1"))
                        {
                            ckbPrivRead.Checked = true;
                        }
                        if (privs.Contains<string>("2"))
                        {
                            ckbPrivWrite.Checked = true;
                        }
                    }
                    catch { }
                    try
                    {
                        rblAPIStatus.ClearSelection();
                        // Same guard as the category: an unknown status value leaves the radio
                        // list unselected.
                        rblAPIStatus.SelectedValue = merchantInfo.API_Status;
                    }
                    catch { }
                    this.txtRemark.Text = StringHelper.HtmlDecode(merchantInfo.Remark);


                    // Update later reads this hidden field to find which merchant to load.
                    this.hfKey.Value = merchantInfo.Merchant_Code.ToString();
                }
            }
        }

        /// <summary>
        /// Fills the category dropdown from the MerchantCategory data interface. Page_Load calls it
        /// on first load before any selection is made.
        /// </summary>
        public void LoadMerchantCategories()
        {
            PRINENOR.BizComponents.SystemBasic.DataInterface.MerchantCategory.GetDropdownList(ddlCategory, "商户分类", "", false, true);
        }

        #region 添加记录
        /// <summary>
        /// 添加记录
        /// </summary>
        /// <returns>成功：返回true；否则：返回false</returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            this.merchantInfo = new MerchantInfo();

            try
            {
                // Every free-text field is HTML-encoded before validation, except the input code,
                // category, API key and status. The empty checks below therefore test the encoded
                // values.
                merchantInfo.Merchant_Code = StringHelper.HtmlEncode(Request.Form["txtMerchantCode"]);
                merchantInfo.Merchant_Name = StringHelper.HtmlEncode(Request.Form["txtMerchantName"]);
                merchantInfo.Input_Code = Request.Form["txtInputCode"];
                merchantInfo.Category_Code = Request.Form["ddlCategory"];
                merchantInfo.Merchant_Manager = StringHelper.HtmlEncode(Request.Form["txtMerchantManager"]);
                merchantInfo.Merchant_Phone = StringHelper.HtmlEncode(Request.Form["txtMerchantPhone"]);
                merchantInfo.Merchant_Address = StringHelper.HtmlEncode(Request.Form["txtMerchantAddress"]);
                merchantInfo.BusinessHours = StringHelper.HtmlEncode(Request.Form["txtBusinessHours"]);
                
                merchantInfo.Shop_Photo = StringHelper.HtmlEncode(Request.Form["txtShopPhoto"]);
                merchantInfo.API_Key = Request.Form["txtAPIKey"];
                merchantInfo.API_Status = Request.Form["rblAPIStatus"];
                merchantInfo.API_Privs = string.Empty;

                List<string> privs = new List<string>();
                // Both boxes ticked gives "1|2", only write gives "2", and neither gives an empty
                // string.
                if (ckbPrivRead.Checked)
                {
                    privs.Add("1");
                }
                if (ckbPrivWrite.Checked)
                {
                    privs.Add("2");
                }
                merchantInfo.API_Privs = string.Join("|", privs.ToArray());

                merchantInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);


                if (string.IsNullOrEmpty(merchantInfo.Merchant_Code))
                {
                    errorInfo = "01|[商户编号]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(merchantInfo.Merchant_Name))
                {
                    errorInfo = "01|[商户名称]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(merchantInfo.Category_Code))
                {
                    errorInfo = "01|[所属分类]该项不能为空!";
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

                // New merchants start with the Normal status, stored as its numeric value in text
                // form.
                merchantInfo.Merchant_Status = ((int)DictDataStatus.Normal).ToString("d");

                string oldName = null;
                string errorTag = null;
                bool codelsEmpty = true;
                if (string.IsNullOrEmpty(merchantInfo.Merchant_Code))
                {
                    codelsEmpty = true;
                }
                else
                {
                    codelsEmpty = false;
                }
                // When this returns false, errorTag carries the facade's message, which is passed
                // back as errorInfo.
                bool isOk = merchant.Add(merchantInfo, codelsEmpty, out oldName, out errorTag);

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

            // The key comes from the hidden field filled on first load. The code box is disabled
            // in edit mode and is not read here, so the stored code is kept.
            string merchantCode = Request.Form["hfKey"];
            string oldMerchantName = null;
            try
            {
                this.merchantInfo = merchant.GetEntity(merchantCode);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // Captured before the posted name overwrites it, since merchant.Update takes the old
            // name alongside the changed entity.
            oldMerchantName = merchantInfo.Merchant_Name;

            try
            {

                merchantInfo.Merchant_Name = StringHelper.HtmlEncode(Request.Form["txtMerchantName"]);
                merchantInfo.Input_Code = Request.Form["txtInputCode"];
                merchantInfo.Category_Code = Request.Form["ddlCategory"];
               
                merchantInfo.Merchant_Phone = StringHelper.HtmlEncode(Request.Form["txtMerchantPhone"]);
                merchantInfo.Merchant_Manager = StringHelper.HtmlEncode(Request.Form["txtMerchantManager"]);
                merchantInfo.Merchant_Address = StringHelper.HtmlEncode(Request.Form["txtMerchantAddress"]);
                merchantInfo.BusinessHours = StringHelper.HtmlEncode(Request.Form["txtBusinessHours"]);
                
                merchantInfo.Shop_Photo = StringHelper.HtmlEncode(Request.Form["txtShopPhoto"]);
                merchantInfo.API_Key = Request.Form["txtAPIKey"];
                merchantInfo.API_Status = Request.Form["rblAPIStatus"];
                merchantInfo.API_Privs = string.Empty;

                // Privileges are rebuilt from the checkboxes on every save, so an unticked box
                // drops its code from the stored list.
                List<string> privs = new List<string>();
                if (ckbPrivRead.Checked)
                {
                    privs.Add("1");
                }
                if (ckbPrivWrite.Checked)
                {
                    privs.Add("2");
                }
                merchantInfo.API_Privs = string.Join("|", privs.ToArray());


                merchantInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);

                if (string.IsNullOrEmpty(merchantInfo.Merchant_Name))
                {
                    errorInfo = "01|[商户名称]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(merchantInfo.Category_Code))
                {
                    errorInfo = "01|[所属分类]该项不能为空!";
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

                bool isOk = merchant.Update(merchantInfo, oldMerchantName, out errorTag);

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

        /// <summary>
        /// 删除图片
        /// </summary>
        private void DeleteImage()
        {
            // Deletes the current shop photo from each of the four size folders and clears the
            // photo field. It then redirects back to this page in edit mode for the same merchant.
            string merchantCode = null;
            try
            {
                merchantCode = Request.QueryString["merchantCode"];
            }
            catch (Exception)
            {
                Response.Write("参数[merchantCode]的值无效！");
                Response.End();
            }

            try
            {
                MerchantInfo merchantInfo = merchant.GetEntity(merchantCode);
                if (merchantInfo == null || string.IsNullOrEmpty(merchantInfo.Merchant_Code))
                {
                    Response.Write("该记录不存在或已经删除！");
                    Response.End();
                }

                // The stored photo file name is joined onto the root under the s, m, l and src
                // subfolders. Each copy is deleted only if it resolves inside its own folder and
                // exists.
                string smallFolder = ResourceConfig.GetMerchantPhotoPhyRootFolder() + "\\s\\";
                string mediumFolder = ResourceConfig.GetMerchantPhotoPhyRootFolder() + "\\m\\";
                string largeFolder = ResourceConfig.GetMerchantPhotoPhyRootFolder() + "\\l\\";
                string srcFolder = ResourceConfig.GetMerchantPhotoPhyRootFolder() + "\\src\\";

                string smallImg = smallFolder + merchantInfo.Shop_Photo;
                string mediumImg = mediumFolder + merchantInfo.Shop_Photo;
                string largeImg = largeFolder + merchantInfo.Shop_Photo;
                string srcImg = srcFolder + merchantInfo.Shop_Photo;

                if (IsInFolder(smallFolder, smallImg) && File.Exists(smallImg))
                {
                    FSHelper.DeleteFile(smallImg);
                }
                if (IsInFolder(mediumFolder, mediumImg) && File.Exists(mediumImg))
                {
                    FSHelper.DeleteFile(mediumImg);
                }
                if (IsInFolder(largeFolder, largeImg) && File.Exists(largeImg))
                {
                    FSHelper.DeleteFile(largeImg);
                }
                if (IsInFolder(srcFolder, srcImg) && File.Exists(srcImg))
                {
                    FSHelper.DeleteFile(srcImg);
                }

                // Cleared after the file deletions, so the record no longer names a photo even
                // when some copies were already missing.
                merchant.UpdateImage(merchantCode, string.Empty);


                // Redirect with endResponse true ends the request by raising ThreadAbortException.
                // The next catch absorbs it so it is not reported as a failure, and the runtime
                // raises it again after the catch.
                Response.Redirect(Request.CurrentExecutionFilePath + "?merchantCode=" + merchantCode, true);
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {

                Response.Write("删除失败：" + ex.Message);
                Response.End();
            }
        }

        /// <summary>
        /// Tests whether a path, once resolved, lies under a folder. GetFullPath collapses ".."
        /// segments, so a photo name such as "..\x.jpg" resolves outside the folder and fails. The
        /// added trailing separator stops a sibling path like "C:\p\sx\a.jpg" from matching folder
        /// "C:\p\s", and the comparison ignores case.
        /// </summary>
        private static bool IsInFolder(string folder, string filePath)
        {
            string folderFull = Path.GetFullPath(folder);
            if (!folderFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                folderFull += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(filePath).StartsWith(folderFull, StringComparison.OrdinalIgnoreCase);
        }
    }
}
