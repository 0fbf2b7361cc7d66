/*
 * Lets a user upload an Excel sheet of gift names and units, check it, and add each row as a new
 * gift dictionary entry for either the current shop or the shared dictionary. btnCheckData_Click
 * saves the upload under a timestamped name in a temp folder and keeps its path in ViewState
 * through FilePhyPath. It then validates every row, and only a full pass unlocks the submit button
 * and the scope dropdown. btnSubmit_Click reloads the same file from that path and inserts rows
 * one at a time, collecting failures in a table with the sheet's columns plus a reason column. On
 * full success the file is deleted; otherwise the error table goes into session under
 * GIFT_DICT_IMPORTERRORS for the error page to list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.FX.WebBase;
using PRINENOR.Controls;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;
using System.Drawing;
using System.IO;

namespace PRINENOR.Modules.ObneVel.gift
{
    public partial class gift_import : BasePage_Edit
    {
        #region 页面属性
        /// <summary>
        /// 上传的文件在服务器上的物理路径
        /// </summary>
        private string FilePhyPath
        {
            get
            {
                // Throws if ViewState holds no entry, so Page_Load seeds it with an empty string
                // on first load.
                return ViewState["FilePhyPath"].ToString();
            }
            set
            {
                ViewState["FilePhyPath"] = value;
            }
        }
        #endregion 页面属性

        #region 页面基本事件、方法
        /// <summary>
        /// Setup runs only on the first request; postbacks keep the stored path and the enabled
        /// state of the controls from the previous round trip.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // An empty path is how btnSubmit_Click tells that no file has been saved since the
                // page first loaded.
                FilePhyPath = "";

                btnSubmit.Enabled = false;
                // The scope choice is locked along with import until the sheet passes a check.
                ddlImportOption.Enabled = false;
            }
        }
        #endregion 页面基本事件、方法

        #region 校验数据
        /// <summary>
        /// Each run uploads again and overwrites FilePhyPath once the save succeeds, before any row
        /// is checked. The disabled submit button, not the path, is what blocks importing a sheet
        /// that then fails.
        /// </summary>
        protected void btnCheckData_Click(object sender, EventArgs e)
        {
            #region 校验数据文件


            /*文件扩展名校验*/
            string fileFullName = fuFile.PostedFile.FileName;
            // PostedFile.FileName is empty when no file was chosen in the upload control.
            if (fileFullName == "" || fileFullName == null)
            {
                JsHelper2013.Alert(base.ClientScript, this, "请选择好Excel数据文件！");

                return;
            }

            string[] fileExts = { "xls", "xlsx" };
            // For example, "Gifts.XLSX" has its last dot at index 5, so Remove(0, 6) leaves
            // "XLSX", which lowercases to "xlsx". With no dot, LastIndexOf gives -1 and Remove(0,
            // 0) keeps the whole name, which then fails the list.
            string fileExt = fileFullName.Remove(0, fileFullName.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(fileExts, fileExt) == -1)
            {
                JsHelper2013.Alert(base.ClientScript, this, "文件格式错误，Excel数据文件的扩展名应为.xls或.xlsx！");

                return;
            }

            /*文件内容校验*/
            string fileName = System.DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture) + "." + fileExt;
            
            // Declared outside the try so the load step below can read the saved copy.
            string serverFileName = "";

            #region 保存文件到服务器


            /*保存文件到服务器*/
            try
            {
                // The leading slash maps from the application root; the folder is created on first
                // use.
                string serverDir = Server.MapPath("/modules/member/temp/upload");
                if (!Directory.Exists(serverDir))
                {
                    Directory.CreateDirectory(serverDir);
                }

                serverFileName = serverDir + @"\" + fileName;

                fuFile.PostedFile.SaveAs(serverFileName);

                // Set only after SaveAs succeeds, so a failed save leaves any earlier path in
                // place.
                FilePhyPath = serverFileName;
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;

                lblNote.Text = "上传失败：" + ex.Message;

                return;
            }
            #endregion 保存文件到服务器

            #region 加载Excel数据

            /*加载Excel数据*/
            DataTable dtExcelData = null;
            try
            {
                // Reads the saved server copy rather than the posted stream, the same way the
                // import step does later.
                dtExcelData = ExcelHelper.LoadExcelFileToDataTable(serverFileName);
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;

                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;

                return;
            }
            #endregion 加载Excel数据
            #endregion 校验数据文件

            #region 校验数据记录
            try
            {
                // Null or zero data rows count as empty; a single data row is accepted.
                if (dtExcelData == null || dtExcelData.Rows.Count == 0)
                {
                    tr_note.Visible = true;

                    lblNote.Text = "数据文件中内容为空！";

                    return;
                }

                /*逐条校验数据*/
                int iRowNo = 1;
                // iRowNo starts at 1 and is incremented before use, so the first data row is
                // reported as row 2, its position under the header row. Only emptiness and byte
                // length are checked; duplicate names within the sheet or against existing gifts
                // are not tested.
                foreach (DataRow dr in dtExcelData.Rows)
                {
                    iRowNo++;

                    #region 校验未通过时显示错误信息

                    // Columns are looked up by their header text; a sheet without these headers
                    // throws and lands in the outer catch.
                    string strGiftName = dr["名称"].ToString();
                    string strGiftUnit = dr["单位"].ToString();

                    #region 礼品名称校验


                    /*礼品名称校验*/
                    if (string.IsNullOrEmpty(strGiftName))
                    {
                        // The first failing row ends the whole check, so later rows are never
                        // examined and only one error is shown.
                        ShowCheckErrorInfo(iRowNo, "名称不能为空！");

                        return;
                    }
                    // Limit is 50 by StringHelper.GetStrBytes, which the message reads as 25
                    // Chinese or 50 English characters.
                    if (StringHelper.GetStrBytes(strGiftName) > 50)
                    {
                        ShowCheckErrorInfo(iRowNo, "名称超长，不能超过25个汉字或50个英文字符！");

                        return;
                    }
                    #endregion 礼品名称校验

                    #region 礼品单位校验


                    /*礼品单位校验*/
                    if (string.IsNullOrEmpty(strGiftUnit))
                    {
                        ShowCheckErrorInfo(iRowNo, "单位不能为空！");

                        return;
                    }
                    // Limit is 20 by StringHelper.GetStrBytes, which the message reads as 10
                    // Chinese or 20 English characters.
                    if (StringHelper.GetStrBytes(strGiftUnit) > 20)
                    {
                        ShowCheckErrorInfo(iRowNo, "单位超长，不能超过10个汉字或20个英文字符！");

                        return;
                    }

                    #endregion 礼品单位校验
                    #endregion 校验未通过时显示错误信息
                }

                #region 校验已全部通过后的提示


                /*输出校验通过后的提示*/
                ClearCheckErrorInfo();
                JsHelper2013.Alert(base.ClientScript, this, "数据校验通过！");

                btnSubmit.Enabled = true;
                // The scope dropdown is unlocked only here, together with import, once every row
                // has passed.
                ddlImportOption.Enabled = true;
                #endregion 校验已全部通过后的提示
            }
            catch (Exception ex)
            {
                // For example, a sheet missing the 名称 or 单位 header ends up here. The message stays
                // black and both controls are locked again.
                tr_note.Visible = true;

                lblNote.Text = "校验Excel数据时发生异常：" + ex.Message;
                lblNote.ForeColor = Color.Black;

                btnSubmit.Enabled = false;
                ddlImportOption.Enabled = false;
            }
            #endregion 校验数据记录
        }
        /// <summary>
        /// Shows text such as "校验未通过：第 3 行：名称不能为空！" in red. It disables only the submit button and
        /// leaves ddlImportOption as it was.
        /// </summary>
        private void ShowCheckErrorInfo(int rowNo, string errorMsg)
        {
            tr_note.Visible = true;

            lblNote.Text = "校验未通过：第 " + rowNo + " 行：" + errorMsg;
            lblNote.ForeColor = Color.Red;

            btnSubmit.Enabled = false;
        }
        /// <summary>
        /// Called only after every row passes. Along with the caller's own line, it is one of the
        /// two places that enable submit.
        /// </summary>
        private void ClearCheckErrorInfo()
        {
            tr_note.Visible = false;

            lblNote.Text = "";
            lblNote.ForeColor = Color.Black;

            btnSubmit.Enabled = true;
        }
        #endregion 校验数据

        #region 导入数据
        /// <summary>
        /// Reloads the file from disk rather than reusing check results. Rows are not validated
        /// again here, so they go in as the file stands now.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            #region 加载Excel数据


            /*读取Excel数据为DataTable*/
            if (string.IsNullOrEmpty(FilePhyPath))
            {
                // Reached when no upload has been saved since the page first loaded.
                JsHelper2013.Alert(base.ClientScript, this, "请重新校验数据后再执行导入！");

                return;
            }

            DataTable dtExcelData = null;
            try
            {
                dtExcelData = ExcelHelper.LoadExcelFileToDataTable(FilePhyPath);
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;

                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;

                return;
            }
            #endregion 加载Excel数据

            #region 导入礼品字典数据


            /*对导入选项进行判断（按角色列表进行过程分段是为了优化数据校验速度）*/

            string importShopCode = "";
            // Option "1" imports into the shared dictionary as shop "000", which needs global data
            // rights; any other value imports for the current shop.
            if (ddlImportOption.SelectedValue == "1")
            {
                /*导入全局数据字典（此时需要判断用户是否具有全局管理的权限）*/
                if (!Dalrora.UPMS.API.Privilege.HasGlobalDataPrivs(base.UserID))
                {
                    // Refused before any row is inserted, so nothing is written without the global
                    // data right.
                    ShowNoteInfo("您没有导入全局数据字典的权限！",
                        Color.Red);

                    return;
                }

                // "000" is the shop code for the shared dictionary; the gift list filters on it as
                // Shop_Code='000'.
                importShopCode = "000";
            }
            else
            {
                /*导入当前门店的数据字典（此时无需判断戴权限，传递门店代码即可检验所有数据）*/
                importShopCode = base.ShopCode;
            }

            #region 导入数据到数据类


            /*开始导入数据*/
            try
            {
                // No data rows is treated as empty, matching the check step.
                if (dtExcelData == null || dtExcelData.Rows.Count == 0)
                {
                    // Same emptiness rule as the check step, so a sheet that passed normally gets
                    // past this point.
                    tr_note.Visible = true;

                    lblNote.Text = "Excel数据文件中内容为空！";

                    return;
                }

                #region 导入数据到数据库


                /*开始导入*/

                /*获取“类别代码”默认值*/
                DataTable dtGiftCategory = new GiftCategoryDict().GetDataList("", "cast(Category_Code as int) ASC");

                /*构造数据对象*/
                GiftDictInfo objGiftDict = null;

                /*创建数据对象*/
                GiftDict gd = new GiftDict();

                /*构造供导入出错失败时填充的数据表*/
                int iTotalCnt = dtExcelData.Rows.Count;
                // Each row ends either in iImportOKCnt or in iImportFailCnt, so the two always add
                // up to iTotalCnt.
                int iImportOKCnt = 0;
                int iImportFailCnt = 0;

                // Clone copies only the column layout, not the rows; the extra column holds each
                // row's exception message.
                DataTable dtImportErrors = dtExcelData.Clone();
                dtImportErrors.Columns.Add(new System.Data.DataColumn("导入失败原因"));

                /*逐条导入数据*/
                foreach (DataRow dr in dtExcelData.Rows)
                {
                    // Every row starts as goods; the comparisons below test this numeric string
                    // against text labels, so they never change it.
                    string giftType = ((int)PRINENOR.Modules.ObneVel.Core.Enums.GiftType.Product).ToString("d");
                    string giftName = dr["名称"].ToString();
                    string giftUnit = dr["单位"].ToString();

                    if (giftType == "服务") giftType = ((int)PRINENOR.Modules.ObneVel.Core.Enums.GiftType.ServiceItem).ToString("d");
                    else if (giftType == "商品") giftType = ((int)PRINENOR.Modules.ObneVel.Core.Enums.GiftType.Product).ToString("d");

                    // Each row has its own catch, so one failed insert is recorded and the loop
                    // moves on to the next row.
                    try
                    {
                        /*构造数据对象*/
                        objGiftDict = new GiftDictInfo();

                        objGiftDict.Item_Type = giftType;
                        // A new code is taken per row, right before that row is added.
                        objGiftDict.Item_Code = gd.GetNewItemCode();
                        objGiftDict.Item_Name = giftName;
                        // Input_Code is computed from the gift name by CodeChangeHelper, not read
                        // from the sheet.
                        objGiftDict.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(objGiftDict.Item_Name);
                        objGiftDict.Unit = giftUnit; ;
                        // Price and cost points are not columns in the sheet, so every imported
                        // gift starts at 0 for both.
                        objGiftDict.Purchase_Price = 0m;
                        objGiftDict.Create_Date = DateTime.Now;
                        objGiftDict.Operator_Code = base.EmployeeID;
                        objGiftDict.Operator_Name = base.EmployeeName;

                        if (dtGiftCategory != null && dtGiftCategory.Rows.Count > 0)
                        {
                            // Every imported gift gets the lowest-ordered category; with no
                            // categories, the category code is left unset.
                            objGiftDict.Category_Code = dtGiftCategory.Rows[0]["Category_Code"].ToString();
                        }

                        objGiftDict.Cost_Points = 0;
                        objGiftDict.Remark = "";
                        objGiftDict.Status = ((int)PRINENOR.Modules.ObneVel.Core.Enums.GiftStatus.Enabled).ToString("d");
                        // importShopCode, chosen above from the dropdown, is the only value that
                        // decides which dictionary the row joins.
                        objGiftDict.Shop_Code = importShopCode;

                        objGiftDict.Is_Auto_StockManage = ((int)GiftAutoStockManage.Yes).ToString("d");

                        /*导入数据*/
                        string errMsg = null;
                        if (gd.Add(objGiftDict, out errMsg))
                        {
                            iImportOKCnt++;
                        }
                        else
                        {
                            throw new Exception(errMsg);
                        }
                    }
                    catch (Exception ex)
                    {
                        iImportFailCnt++;

                        DataRow drNewErrorRow = dtImportErrors.NewRow();

                        // Only the name and the reason are filled in; the error row's other
                        // columns, such as unit, stay empty.
                        drNewErrorRow["名称"] = giftName;
                        drNewErrorRow["导入失败原因"] = ex.Message;

                        dtImportErrors.Rows.Add(drNewErrorRow);
                    }
                }
                #endregion 导入数据到数据库

                #region 导入反馈


                tr_note.Visible = true;
                // All rows saved: the file is deleted and import disabled; otherwise the errors go
                // to session for the failure page.
                if (iImportOKCnt == iTotalCnt)
                {
                    ShowNoteInfo("导入完毕！共 " + iTotalCnt.ToString() + " 条记录， 全部导入成功！",
                            Color.Green);

                    // With submit disabled, a further import needs a new check run. The scope
                    // dropdown stays enabled.
                    btnSubmit.Enabled = false;

                    #region 删除文件
                    try
                    {
                        // A failed delete is ignored, because every entry has already been saved.
                        File.Delete(FilePhyPath);
                    }
                    catch { }
                    #endregion 删除文件
                }
                else
                {
                    // Uses a different session key from stock import, so the two error pages never
                    // show each other's lists.
                    Session["GIFT_DICT_IMPORTERRORS"] = dtImportErrors;
                    // Rows that succeeded stay saved. The file is kept and submit stays enabled,
                    // so pressing it again reloads the file and adds every row once more,
                    // including those already saved.
                    ShowNoteInfo("导入完毕！共 " + iTotalCnt.ToString() + " 条记录， 成功导入 " + iImportOKCnt.ToString() + " 条，失败 " + iImportFailCnt.ToString() + " 条(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)",
                        Color.Red);
                }
                #endregion 导入反馈
            }
            catch (Exception ex)
            {
                ShowNoteInfo("导入数据时发生异常：" + ex.Message,
                        Color.Red);
            }
            #endregion 导入数据到数据类
            #endregion 导入礼品字典数据
        }
        /// <summary>
        /// Sets only the text and the color; unlike ShowCheckErrorInfo, it leaves the buttons as
        /// they are.
        /// </summary>
        private void ShowNoteInfo(string noteMsg, Color color)
        {
            tr_note.Visible = true;

            lblNote.Text = noteMsg;
            lblNote.ForeColor = color;
        }
        #endregion 导入数据
    }
}
