/*
 * Imports merchants from an uploaded Excel file in two postbacks. The check button saves the
 * upload under a time-stamped name in the data import folder and keeps its path in ViewState. It
 * then loads the rows and validates the required fields and byte lengths, and it enables the
 * submit button only when every row passes. The submit button reloads the file from that stored
 * path and resolves each category by name, creating missing ones. It then adds the merchants one
 * at a time and counts successes and failures. When every row succeeds the file is deleted;
 * otherwise a failure table is left in Session under MERCHANT_IMPORTERRORS for the error list
 * page.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.Membershop.basic
{
    public partial class merchant_import : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
        #region 页面级变量定义

        /// <summary>
        /// Kept in ViewState so the path saved by the check postback is still known on the submit
        /// postback; the getter calls ToString, so it needs the empty value that Page_Load stores
        /// on first load.
        /// </summary>
        private string FilePhyPath
        {
            get { return this.ViewState["FilePhyPath"].ToString(); }
            set { this.ViewState["FilePhyPath"] = value; }
        }

         #endregion

        #region 页面初始加载

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Initialised on first load so the getter has a value to read, and submit stays
                // disabled until a check passes.
                FilePhyPath = "";
                this.btnSubmit.Enabled = false;
            }
            
        }

        #endregion

        #region 事件处理功能函数

        #region 事件处理功能模块一：点击按钮---校验数据

        /// <summary>
        /// Uploads, loads and validates the file, stopping at the first failure with a note, and
        /// enables import only after all rows pass.
        /// </summary>
        protected void btnCheckData_Click(object sender, EventArgs e)
        {
            #region 上传Excel数据文件，并保存（或覆盖）到本地

            //第一步 上传客户端指定的文件到（服务器）指定的位置
            string sourceFile = fuFile.PostedFile.FileName;//上传的文件名称 
            //判断空或是否是合法格式

            if (sourceFile == "" || sourceFile == null)
            {
                JsHelper2013.Alert(this.ClientScript, this, "请选择好Excel数据文件！");
                return;
            }
            string[] fileFilter = new string[] { "xls", "xlsx" };//允许上传的文件类型
            // The extension is the text after the last dot, lower-cased, e.g. "Data.XLSX" gives
            // "xlsx"; a name without a dot gives LastIndexOf -1, so Remove(0, 0) returns the whole
            // name, which fails the filter.
            string extensionName = sourceFile.Remove(0, sourceFile.LastIndexOf(".") + 1).ToLower();

            if (Array.IndexOf(fileFilter, extensionName) == -1)
            {
                JsHelper2013.Alert(this.ClientScript, this, "文件格式错误，Excel数据文件的扩展名应为.xls或.xlsx！");
                return;
            }
            //存至服务器的文件名（按当前时间生成）
            string saveFileName = DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture) + "." + extensionName;
            string saveFilePhyPath = "";
            string pDataImportFolder;
            try
            {
                // The import folder comes from configuration and is created on demand before
                // saving.
                pDataImportFolder = ResourceConfig.GetDataImportResourcePhyRootFolder();

                
                if (!System.IO.Directory.Exists(pDataImportFolder))
                {
                    System.IO.Directory.CreateDirectory(pDataImportFolder);
                }
                // The name has one-second resolution, so two uploads in the same second share this
                // path, and the later SaveAs overwrites the earlier file.
                saveFilePhyPath = pDataImportFolder + "\\" + saveFileName;

                //将客户端文件保存（覆盖）到 本地
                fuFile.PostedFile.SaveAs(saveFilePhyPath);

                //记录数据文件的物理路径
                FilePhyPath = saveFilePhyPath;
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "上传失败：" + ex.Message;
                return;
            }
            #endregion

            #region 尝试读取Excel数据文件内容

            // FilePhyPath is already set at this point, so it stays recorded even when loading or
            // validation below fails; submit remains disabled in those cases.
            DataTable dtbDatas = null;
            try
            {
                dtbDatas = ExcelHelper.LoadExcelFileToDataTable(saveFilePhyPath);
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;
                return;
            }
            #endregion

            #region 数据校验功能（数据格式、长度）

            try
            {
                // A table with no data rows is treated as empty.
                if (dtbDatas == null
                    || dtbDatas.Rows.Count == 0)
                {
                    tr_note.Visible = true;
                    lblNote.Text = "数据文件中内容为空！";
                    return;
                }

                // Incremented before each row is checked, so the first data row is reported as row
                // 2.
                int rowNo = 1;
                foreach (DataRow row in dtbDatas.Rows)
                {
                    rowNo++;

                    // Reading a column name the sheet lacks throws, and the catch at the end
                    // reports that as a validation exception.
                    string category_name = row["所属分类"].ToString();
                    string merchant_code = row["商户编号"].ToString();
                    string merchant_name = row["商户名称"].ToString();
                    string merchant_address = row["店铺位置"].ToString();
                    string merchant_manager = row["负责人"].ToString();
                    string merchant_phone = row["联系电话"].ToString();
                    string remark = row["备注信息"].ToString();
                    

                    //商户编号 不允许为空
                    if (string.IsNullOrEmpty(merchant_code))
                    {
                        // Validation stops at the first bad row, so only one error is shown per
                        // check.
                        ShowCheckErrorInfo(rowNo, "商户编号不能为空！");
                        return;
                    }
                    

                    //商户名称 不允许为空，且长度不能超过50
                    if (string.IsNullOrEmpty(merchant_name))
                    {
                        ShowCheckErrorInfo(rowNo, "商户名称不能为空！");
                        return;
                    }
                    // The limit is 50 as counted by StringHelper.GetStrBytes, which the message
                    // expresses as 25 Chinese or 50 Latin characters; the other limits below
                    // follow the same pattern with 50 or 200.
                    if (StringHelper.GetStrBytes(merchant_name) > 50)
                    {
                        ShowCheckErrorInfo(rowNo, "商户名称超长，不能超过25个汉字或50个英文字符！");
                        return;
                    }

                    //店铺位置
                    if (!string.IsNullOrEmpty(merchant_address)
                        && StringHelper.GetStrBytes(merchant_address) > 200)
                    {
                        // The optional fields are length-checked only when non-empty.
                        ShowCheckErrorInfo(rowNo, "店铺位置超长，不能超过100个汉字或200个英文字符！");
                        return;
                    }
                    //负责人
                    if (!string.IsNullOrEmpty(merchant_manager)
                        && StringHelper.GetStrBytes(merchant_manager) > 50)
                    {
                        ShowCheckErrorInfo(rowNo, "负责人超长，不能超过25个汉字或50个英文字符！");
                        return;
                    }
                    //联系电话
                    if (!string.IsNullOrEmpty(merchant_phone)
                        && StringHelper.GetStrBytes(merchant_phone) > 50)
                    {
                        ShowCheckErrorInfo(rowNo, "联系电话超长，不能超过25个汉字或50个英文字符！");
                        return;
                    }
                    //备注信息
                    if (!string.IsNullOrEmpty(remark)
                        && StringHelper.GetStrBytes(remark) > 200)
                    {
                        ShowCheckErrorInfo(rowNo, "备注信息超长，不能超过100个汉字或200个英文字符！");
                        return;
                    }
                }
                

                //通过校验时：数据未校验通过时各项指示信息提示清空
                ClearCheckErrorInfo();
                JsHelper2013.Alert(this.ClientScript, this, "数据校验通过！");

                this.btnSubmit.Enabled = true;
            }
            catch (Exception ex)
            {
                // Any unexpected error during validation disables import, so a half-checked file
                // cannot be submitted.
                tr_note.Visible = true;
                lblNote.Text = "校验Excel数据时发生异常：" + ex.Message;
                lblNote.ForeColor = System.Drawing.Color.Black;
                this.btnSubmit.Enabled = false;
            }
            #endregion 数据校验功能（数据格式、长度）
        }

        /// <summary>
        /// 显示数据验证失败信息，禁止导入数据
        /// </summary>
        /// <param name="rowNo"></param>
        /// <param name="errorMsg"></param>
        private void ShowCheckErrorInfo(int rowNo, string errorMsg)
        {
            tr_note.Visible = true;
            // The row number is put in front of the reason so the user can find the row in the
            // spreadsheet.
            lblNote.Text = "校验未通过：第 " + rowNo + " 行：" + errorMsg;
            lblNote.ForeColor = System.Drawing.Color.Red;
            this.btnSubmit.Enabled = false;
        }

        /// <summary>
        /// 清空数据验证信息，允许导入数据
        /// </summary>
        private void ClearCheckErrorInfo()
        {
            tr_note.Visible = false;
            lblNote.Text = "";
            lblNote.ForeColor = System.Drawing.Color.Black;
            this.btnSubmit.Enabled = true;
        }


        #endregion

        #region 事件处理功能模块二：点击按钮---导入数据

        /// <summary>
        /// Imports from the file recorded by the last check, reading it again because the loaded
        /// table is not kept between postbacks.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // Submit only works after a check has stored a path on this page instance.
            if (string.IsNullOrEmpty(FilePhyPath))
            {
                JsHelper2013.Alert(this.ClientScript, this, "请重新校验数据后再执行导入！");
                return;
            }

            DataTable dtbDatas = null;
            
            #region 尝试读取Excel数据文件内容

            try
            {
                // The rows are imported as read here and are not validated again.
                dtbDatas = ExcelHelper.LoadExcelFileToDataTable(FilePhyPath);
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;
                return;
            }

            #endregion

            #region 逐行导入数据

            try
            {
                if (dtbDatas == null
                    || dtbDatas.Rows.Count == 0)
                {
                    tr_note.Visible = true;
                    lblNote.Text = "Excel数据文件中内容为空！";
                    return;
                }

                MerchantCategory bizMerchantCategory = new MerchantCategory();
                // Categories are loaded once into a local table and searched by name for each row,
                // instead of being queried again for every row.
                DataTable dtbAllMerchantCategory = bizMerchantCategory.GetDataList("", "Category_Code ASC");
                

                MerchantInfo infoMerchant = null;
                Merchant bizMerchant = new Merchant();
                int rowCnt = dtbDatas.Rows.Count;
                int successRowCnt = 0;
                int failedRowCnt = 0;
                // Collects one row per failed merchant (name and reason); it is handed to the
                // error list page through Session.
                DataTable dtbErrors = new DataTable();
                dtbErrors.Columns.Add(new DataColumn("商户名称"));
                dtbErrors.Columns.Add(new DataColumn("导入失败原因"));
                
                foreach (DataRow row in dtbDatas.Rows)
                {
                    string category_code = string.Empty;
                    

                    string category_name = row["所属分类"].ToString();
                    string merchant_code = row["商户编号"].ToString();
                    string merchant_name = row["商户名称"].ToString();
                    string merchant_address = row["店铺位置"].ToString();
                    string merchant_manager = row["负责人"].ToString();
                    string merchant_phone = row["联系电话"].ToString();
                    string remark = row["备注信息"].ToString();

                    // The name is filtered before it is embedded between quotes in the
                    // DataTable.Select expression below.
                    category_name = SecurityHelper.FiltrateSqlInjectionCharacters(category_name);

                    // An exact name match uses the first matching category's code.
                    DataRow[] arrDrCategory = dtbAllMerchantCategory.Select("Category_Name='" + category_name + "'");
                    if (arrDrCategory != null && arrDrCategory.Length > 0)
                    {
                        category_code = arrDrCategory[0]["Category_Code"].ToString();
                    }
                    else
                    {
                        // An unknown category name is created on the fly as an enabled, non-system
                        // category at top level, and its new code comes back through the out
                        // parameter of Add.
                        MerchantCategoryInfo infoMerchantCategory = new MerchantCategoryInfo();

                        infoMerchantCategory.Category_Code = null;
                        infoMerchantCategory.Category_Name = category_name;
                        infoMerchantCategory.Parent_Code = string.Empty;
                        infoMerchantCategory.Is_SysDefine = DictDataIsSysDefine.No.ToString("d");
                        infoMerchantCategory.Status = DictDataStatus.Enabled.ToString("d");

                        string categoryResult = null;
                        string aoto_create_category_code = null;
                        bool is_add = bizMerchantCategory.Add(infoMerchantCategory, true, out aoto_create_category_code, out categoryResult);
                        // If the category cannot be created, the row is counted as failed with the
                        // category error and its merchant is not added.
                        if (is_add == false)
                        {
                            failedRowCnt++;
                            
                            DataRow rowError = dtbErrors.NewRow();
                            rowError["商户名称"] = merchant_name;
                            rowError["导入失败原因"] = "自动创建分类“" + category_name + "”失败：" + categoryResult;
                            dtbErrors.Rows.Add(rowError);
                            continue;
                        }
                        else
                        {
                            //更新本地分类缓冲
                            dtbAllMerchantCategory = bizMerchantCategory.GetDataList("", "Category_Code ASC");
                            // The category table was reloaded just above, so later rows naming the
                            // same new category find it instead of creating it again.
                            category_code = aoto_create_category_code;
                        }
                    }

                    try
                    {
                        //组装商户数据
                        infoMerchant = new MerchantInfo();
                        infoMerchant.Merchant_Code = merchant_code;
                        infoMerchant.Merchant_Name = merchant_name;
                        // A failure to derive the pinyin input code is ignored and leaves
                        // Input_Code unset, rather than failing the row.
                        try {
                            infoMerchant.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(infoMerchant.Merchant_Name);
                        }
                        catch { }

                        infoMerchant.Category_Code = category_code;
                        infoMerchant.Merchant_Manager = merchant_manager;
                        infoMerchant.Merchant_Phone = merchant_phone;
                        infoMerchant.Merchant_Address = merchant_address;
                        infoMerchant.BusinessHours = string.Empty;
                        infoMerchant.Shop_Photo = string.Empty;
                        infoMerchant.API_Key = string.Empty;
                        infoMerchant.API_Status = DictDataStatus.Enabled.ToString("d");
                        infoMerchant.API_Privs = string.Empty;
                        infoMerchant.Remark = remark;
                        infoMerchant.Merchant_Status = DictDataStatus.Enabled.ToString("d");

                        bool is_update = false;
                        string msg = null;
                        // Passing false for the update flag makes this an add.
                        bool isSuccess = bizMerchant.Add(infoMerchant, is_update,out merchant_code, out msg);
                        if (isSuccess)
                        {
                            //成功导入一行数据
                            successRowCnt++;
                        }
                        else
                        {
                            // A rejected add is turned into an exception so the catch below
                            // records every per-row failure in one place.
                            throw new Exception(msg);
                        }
                    }
                    catch (Exception exRow)
                    {
                        //某一行导入数据失败时，记录失败原因
                        failedRowCnt++;

                        DataRow rowError = dtbErrors.NewRow();
                        rowError["商户名称"] = merchant_name;
                        rowError["导入失败原因"] = exRow.Message;
                        dtbErrors.Rows.Add(rowError);
                    }
                }

                
                tr_note.Visible = true;
                // The file counts as fully imported only when the successes equal the row count;
                // any failure takes the else branch.
                if (successRowCnt == rowCnt)
                {
                    ShowNoteInfo("导入完毕！共 " + rowCnt.ToString() + " 条记录， 全部导入成功！", System.Drawing.Color.Green);
                    this.btnSubmit.Enabled = false;

                    //成功导入而没有失败行列时，删除本地Excel数据文件
                    try
                    {
                        // Deleting the file is best effort; an error here is ignored because the
                        // import itself has already succeeded.
                        System.IO.File.Delete(FilePhyPath);
                    }
                    catch
                    { }
                }
                else
                {
                    //记录数据文件导入失败行信息到Session中
                    Session["MERCHANT_IMPORTERRORS"] = dtbErrors;

                    // After partial failure the file is kept and submit stays enabled, so
                    // submitting again processes every row again; the link opens the failure list
                    // built from the Session table.
                    ShowNoteInfo("导入完毕！共 " + rowCnt.ToString() + " 条记录， 成功导入 " + successRowCnt.ToString() + " 条，失败 " + failedRowCnt.ToString() + " 条"
                        + "(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)", System.Drawing.Color.Red);
                }
            }
            catch (Exception ex)
            {
                // An error outside the per-row catch ends the import here, and merchants already
                // added before it stay added.
                ShowNoteInfo("导入数据时发生异常：" + ex.Message, System.Drawing.Color.Red);
            }
            #endregion
        }

        /// <summary>
        /// 显示操作提示信息
        /// </summary>
        /// <param name="noteMsg"></param>
        private void ShowNoteInfo(string noteMsg, System.Drawing.Color color)
        {
            tr_note.Visible = true;
            lblNote.Text = noteMsg;
            lblNote.ForeColor = color;
        }

        #endregion

        #endregion
    }
}
