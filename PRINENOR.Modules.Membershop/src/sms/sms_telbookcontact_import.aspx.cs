/*
 * Imports SMS phone-book contacts from an uploaded Excel sheet in two steps that must run in
 * order. btnCheckData_Click saves the upload under the data-import folder and records its path in
 * the FilePhyPath view-state entry. It then validates every row and enables btnSubmit only if all
 * rows pass. btnSubmit_Click reloads the saved file from that path and adds each row as a contact,
 * creating missing categories on the fly. It reports success counts and, on partial failure,
 * leaves a failure table in Session for the error-list page.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.IO;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Models;

namespace PRINENOR.Modules.Membershop.sms
{
    public class sms_telbookcontact_import : BasePage_Edit
    {
        protected HtmlForm Form1;
        protected FileUpload fuFile;
        protected HtmlTableRow tr_note;
        protected Label lblNote;
        protected Button btnCheckData;
        protected Button btnSubmit;

        /// <summary>
        /// The saved file's physical path is carried in ViewState between the check postback and
        /// the submit postback. An empty string means no file has been checked yet.
        /// </summary>
        private string FilePhyPath
        {
            get { return ViewState["FilePhyPath"].ToString(); }
            set { ViewState["FilePhyPath"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // The path is initialised on the first GET so the submit handler's IsNullOrEmpty
                // test has a value to read. The submit button stays off until a check passes.
                this.FilePhyPath = "";

                btnSubmit.Enabled = false;
            }
        }

        protected void btnCheckData_Click(object sender, EventArgs e)
        {
            /*********************************************       
             * 
             *    执行数据校验操作
             * 
             * ******************************************/

            #region 执行数据校验操作

            string fileName = fuFile.PostedFile.FileName;
            // An empty file name means no file was chosen in the upload control.
            if (fileName == "" || fileName == null)
            {
                JsHelper2013.Alert(ClientScript, this, "请选择好Excel数据文件！");
                return;
            }

            string[] arrAllowFileFilterName = new string[] { "xls", "xlsx" };//允许文件上传的文件类型
            // Everything after the last dot is taken and lowercased, so "List.XLSX" yields "xlsx".
            // A name without a dot is kept whole and then fails the allow-list unless it is
            // exactly xls or xlsx.
            string uploadFileFilterName = fileName.Remove(0, fileName.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(arrAllowFileFilterName, uploadFileFilterName) == -1)
            {
                JsHelper2013.Alert(ClientScript, this, "文件格式错误，Excel数据文件的扩展名应为.xls或.xlsx！");
                return;
            }

            //指定好固定文件名（不允许并发，并且要求写入的Excel数据文件不能太大）
            string uploadFileName = DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture) + "." + uploadFileFilterName;
            //得到文件写入的目标地址
            string writeFilePath = "";

            //把数据上传到服务器并记录下来
            try
            {
                //确定文件上传到哪个位置（假定是资源的根目录\DataImports\目标物理路径下）
                string dataImportsPhyRootFolder = ResourceConfig.GetDataImportResourcePhyRootFolder();
                // The import folder is created on demand the first time a file is saved.
                if (!Directory.Exists(dataImportsPhyRootFolder))
                {
                    Directory.CreateDirectory(dataImportsPhyRootFolder);
                }

                //指定文件存放的物理地址
                writeFilePath = dataImportsPhyRootFolder + "\\" + uploadFileName;

                //把Excel数据文件保存到指定的文件夹中
                fuFile.PostedFile.SaveAs(writeFilePath);

                // The path is recorded as soon as the save succeeds, before validation. btnSubmit
                // stays disabled unless every row then passes.
                FilePhyPath = writeFilePath;//记录下本次文件写入物理路径
            }
            catch (Exception ex)
            {
                this.tr_note.Visible = true;
                this.lblNote.Text = "上传失败：" + ex.Message;

                return;
            }

            // Stays null if loading throws; the handler returns from the catch in that case.
            DataTable dtXls = null;
            try
            {
                //加载Excel数据文件
                dtXls = ExcelHelper.LoadExcelFileToDataTable(writeFilePath);//支持xlsx格式
            }
            catch (Exception ex)
            {
                this.tr_note.Visible = true;
                this.lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;

                return;
            }

            int i = 0;
            try
            {

                // A file with no data rows stops the check with a note and leaves btnSubmit in its
                // current state.
                if (dtXls == null || dtXls.Rows.Count == 0)
                {
                    this.tr_note.Visible = true;
                    this.lblNote.Text = "数据文件中内容为空！";
                    return;
                }

                // The counter starts at 1 for the header line and is bumped before each row. The
                // first data row is therefore reported as row 2, matching its line in the
                // spreadsheet.
                i = 1;//行计数器（表头）
                foreach (DataRow dr in dtXls.Rows)
                {
                    i = i + 1;

                    //能多行字段数据
                    string Contact_Name = dr["姓名"].ToString();
                    string MobileNo = dr["手机号"].ToString();
                    string Remark = dr["备注"].ToString();
                    string Category = dr["所属分类"].ToString();//电话本分类

                    //***数据校验***
                    if (String.IsNullOrEmpty(Contact_Name))
                    {
                        // Validation stops at the first bad row, so only one error is shown per
                        // check.
                        this.ShowCheckErrorInfo(i, "姓名不能为空！");
                        return;
                    }


                    // The limit is 20 as measured by StringHelper.GetStrBytes; the message equates
                    // it to 10 Chinese or 20 Latin characters.
                    if (StringHelper.GetStrBytes(Contact_Name) > 20)
                    {
                        this.ShowCheckErrorInfo(i, "项目名称超长，不能超过10个汉字或20个英文字符！");
                        return;
                    }

                    if (String.IsNullOrEmpty(MobileNo))
                    {
                        this.ShowCheckErrorInfo(i, "手机号不能为空！");
                        return;
                    }

                    if (!DataValidator.IsMobile(MobileNo))
                    {
                        this.ShowCheckErrorInfo(i, "手机号格式错误！");
                        return;
                    }

                }

                // Reached only when every row passed. It hides the note and enables btnSubmit,
                // which the following line repeats.
                ClearCheckErrorInfo();

                JsHelper2013.Alert(ClientScript, this, "数据校验通过！");
                btnSubmit.Enabled = true;

            }
            catch (Exception ex)
            {
                // Any other exception during the check shows a black note and disables submission.
                this.tr_note.Visible = true;
                this.lblNote.Text = "校验Excel数据时发生异常：" + ex.Message;
                this.lblNote.ForeColor = System.Drawing.Color.Black;
                this.btnSubmit.Enabled = false;
            }
            #endregion
        }

        /// <summary>
        /// Shows a red "row N" message and disables btnSubmit, so a failed check blocks the import.
        /// </summary>
        private void ShowCheckErrorInfo(int rowNo, string errorMsg)
        {
            this.tr_note.Visible = true;
            this.lblNote.Text = "校验未通过：" + "第 " + rowNo + " 行：" + errorMsg;
            this.lblNote.ForeColor = System.Drawing.Color.Red;
            this.btnSubmit.Enabled = false;//不允许执行保存
        }

        /// <summary>
        /// Resets the note area to hidden and empty and re-enables submission.
        /// </summary>
        private void ClearCheckErrorInfo()
        {
            this.tr_note.Visible = false;
            this.lblNote.Text = "";
            this.lblNote.ForeColor = System.Drawing.Color.Black;
            this.btnSubmit.Enabled = true;//允许执行保存
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            /*********************************************       
             * 
             *    加载已校验的Excel文件数据
             *    执行数据写入
             * 
             * ******************************************/

            #region 执行数据写入

            if (string.IsNullOrEmpty(this.FilePhyPath))
            {
                // Reached when no check has recorded a file path in this page's view state.
                JsHelper2013.Alert(ClientScript, this, "请重新校验数据后再执行导入！");
                return;
            }

            //加载Excel数据文件
            DataTable dtXls = null;
            try
            {
                //加载Excel数据文件
                dtXls = ExcelHelper.LoadExcelFileToDataTable(this.FilePhyPath);//支持xlsx格式
            }
            catch (Exception ex)
            {
                this.tr_note.Visible = true;
                this.lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;

                return;
            }



            //获取当前门店编号
            string shopCode = this.ShopCode;
            try
            {
                if (dtXls == null || dtXls.Rows.Count == 0)
                {
                    this.tr_note.Visible = true;
                    this.lblNote.Text = "Excel数据文件中内容为空！";
                    return;
                }

                //获取当前门店下所有电话本分类
                SMSTelBookContactCategory bllCategory = new SMSTelBookContactCategory();
                // The shop's categories are loaded once and searched in memory for each row.
                DataTable dtCategory = bllCategory.GetDataList("Shop_Code='" + this.ShopCode + "'", "Category_Code ASC");

                SMSTelBookContactInfo newModel = null;
                SMSTelBookContact bll = new SMSTelBookContact();

                int count = dtXls.Rows.Count;
                int successNum = 0;
                // Every row ends in exactly one of successNum or failNum: a category failure
                // counts and skips the row, and an add failure counts in the catch.
                int failNum = 0;//因数据不合法或其他原因而导致的插入失败行数量
                // Failed rows are collected here with name, mobile and reason; the column names
                // match what the error-list page binds to.
                DataTable dtOfFailException = new DataTable();//存储执行插入时遇到的程序异常记录
                dtOfFailException.Columns.Add(new DataColumn("姓名"));
                dtOfFailException.Columns.Add(new DataColumn("手机号"));
                dtOfFailException.Columns.Add(new DataColumn("导入失败原因"));

                foreach (DataRow dr in dtXls.Rows)
                {
                    
                    //能多行字段数据
                    string Contact_Name = dr["姓名"].ToString();
                    string MobileNo     = dr["手机号"].ToString();
                    string Remark       = dr["备注"].ToString();
                    string Category     = dr["所属分类"].ToString();//电话本分类
                    string paraCategory = string.Empty;

                    //是否需要动态创建分类
                    Category = SecurityHelper.FiltrateSqlInjectionCharacters(Category);
                    DataRow[] drsCategory = dtCategory.Select("Category_Name='" + Category + "'");
                    if (drsCategory != null && drsCategory.Length > 0)
                    {
                        // When several categories share the name, the first in Category_Code order
                        // is used.
                        paraCategory = drsCategory[0]["Category_Code"].ToString();
                    }
                    else//自动创建新分类
                    {
                        SMSTelBookContactCategoryInfo newCategoryInfo = new SMSTelBookContactCategoryInfo();
                        // A null code asks Add for an automatic number, which is returned through
                        // new_Category_Code.
                        newCategoryInfo.Category_Code = null;//使用自动编号
                        newCategoryInfo.Category_Name = Category;
                        newCategoryInfo.Is_SysDefine = ((int)Core.Enums.DictDataIsSysDefine.No).ToString("d");
                        newCategoryInfo.Status = ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Enabled).ToString("d");
                        newCategoryInfo.Shop_Code = shopCode;

                        string rev_msg = null;
                        string new_Category_Code = null;
                        bool isCreateNewCategorySucc = bllCategory.Add(newCategoryInfo, out new_Category_Code, out rev_msg);
                        if (!isCreateNewCategorySucc)
                        {
                            failNum++;

                            //记录下导入未成功的行
                            DataRow drErrorInfo = dtOfFailException.NewRow();
                            
                            drErrorInfo["姓名"] = Contact_Name;
                            drErrorInfo["手机号"] = MobileNo;
                            drErrorInfo["导入失败原因"] = "自动创建分类“" + Category + "”失败：" + rev_msg;

                            dtOfFailException.Rows.Add(drErrorInfo);

                            // A row whose category could not be created is recorded as a failure,
                            // and its contact is never added.
                            continue;
                        }

                        //更新分类集合（一定要先获取所有最新分类，如果整体分类已经发生变更则无法判断，会出现分类重复，所以每次要先重新获取一次
                        dtCategory = bllCategory.GetDataList("Shop_Code='" + this.ShopCode + "'", "Category_Code ASC");

                        paraCategory = new_Category_Code;//使用新的分类编号
                    }
                    
                    try
                    {
                        newModel = new SMSTelBookContactInfo();
                        newModel.Contact_Name = Contact_Name;
                        newModel.MobileNo = MobileNo;
                        try
                        {
                        
                            // A failure to build the pinyin input code is swallowed, so the
                            // contact is still saved without it.
                            newModel.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(newModel.Contact_Name);
                            
                        }
                        catch { ; }

                        newModel.Remark = Remark;
                        newModel.Category_Code = paraCategory;
                        newModel.Shop_Code = shopCode;
                        string msg = null;
                        bool succeeded = bll.Add(newModel, out msg);
                        if (succeeded)
                        {
                            successNum++;
                        }
                        else
                        {
                            // Turning a false result into an exception routes it to the catch
                            // below, so both failure kinds are recorded the same way.
                            throw new Exception(msg);
                        }
                    }
                    catch (Exception ex)
                    {
                        failNum++;

                        //记录下导入未成功的行
                        DataRow drErrorInfo = dtOfFailException.NewRow();
                        
                        drErrorInfo["姓名"] = Contact_Name;
                        drErrorInfo["手机号"] = MobileNo;
                        drErrorInfo["导入失败原因"] = ex.Message;
                        
                        dtOfFailException.Rows.Add(drErrorInfo);
                    }

                    
                }

                this.tr_note.Visible = true;
                // A full success deletes the uploaded file and disables submit, so the same file
                // cannot be imported twice from this page. A failure to delete is ignored.
                if (successNum == count)
                {
                    this.ShowNoteInfo("导入完毕！共 " + count.ToString() + " 条记录， 全部导入成功！", System.Drawing.Color.Green);
                    this.btnSubmit.Enabled = false;

                    try
                    {
                        File.Delete(this.FilePhyPath);
                    }
                    catch { }
                }
                else
                {
                    // Only partial failures store the table. The key is the one the import-errors
                    // page reads, and the link's viewerrors() opens that list.
                    Session["TELBOOKCONTACT_IMPORTERRORS"] = dtOfFailException;
                    this.ShowNoteInfo("导入完毕！共 " + count.ToString() + " 条记录， 成功导入 " + successNum.ToString() + " 条，失败 " + failNum.ToString() + " 条(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)", System.Drawing.Color.Red);
                }



            }
            catch (Exception ex)
            {
                // Exceptions outside the per-row handling, such as a category lookup or creation
                // that throws, end the import here. Rows already added stay added.
                this.ShowNoteInfo("导入数据时发生异常：" + ex.Message, System.Drawing.Color.Red);
            }

            #endregion
        }

        /// <summary>
        /// Shows the note row with the given text and colour; unlike the check helpers, it leaves
        /// btnSubmit alone.
        /// </summary>
        private void ShowNoteInfo(string noteMsg, System.Drawing.Color color)
        {
            this.tr_note.Visible = true;
            this.lblNote.Text = noteMsg;
            this.lblNote.ForeColor = color;
        }
    }
}
