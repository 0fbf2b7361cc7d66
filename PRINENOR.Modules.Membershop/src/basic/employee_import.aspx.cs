/*
 * Imports employees from an uploaded Excel file in two postbacks. btnCheckData_Click saves the
 * upload under a timestamped name in the data-import folder and keeps that path in ViewState
 * through FilePhyPath. It then checks every row and enables btnSubmit only when all rows pass.
 * btnSubmit_Click rereads the saved file, maps each row's 职务 to a duty code (creating duties that
 * do not exist yet) and adds each employee. On full success it deletes the file; otherwise it
 * keeps a failure log table in Session. Page_Load clears the path and disables submit on the first
 * request, so the check must run before submit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.IO;
using System.Drawing;

using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.Membershop.basic
{
    public partial class employee_import : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        private string FilePhyPath
        {
            get
            {
                // Throws if the ViewState entry was never set, which is why Page_Load assigns ""
                // on the first request.
                return ViewState["FilePhyPath"].ToString();
            }
            set
            {
                ViewState["FilePhyPath"] = value;
            }
        }
 

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                FilePhyPath = "";
                this.btnSubmit.Enabled = false;
            }
        }
        

        protected void btnCheckData_Click(object sender, EventArgs e)
        {
            #region 检查所选Excel文件是否有效
            string fileName = fuFile.PostedFile.FileName;
            if (fileName == "" || fileName == null)
            {
                PRINENOR.Utils.JsHelper2013.Alert(Page.ClientScript, this, "请选择好Excel数据文件！");
                return;
            }

            string[] supportFileExt = new string[] { "xls", "xlsx" };
            // Takes the text after the last dot and lowercases it, so "staff.XLSX" gives "xlsx". A
            // name with no dot yields the whole name, which fails the extension check.
            string fileExt = fileName.Remove(0, fileName.LastIndexOf(".") + 1).ToLower();

            if (Array.IndexOf(supportFileExt, fileExt) == -1)
            {
                PRINENOR.Utils.JsHelper2013.Alert(Page.ClientScript, this, "文件格式错误，Excel数据文件的扩展名应为.xls或.xlsx！");
                return;
            }
            #endregion

            #region 将Excel文件保存到服务器
            // The stored name is the current time to the second plus the original extension. The
            // uploaded file name itself is not kept.
            string fileNewName = DateTime.Now.ToString("yyyyMMddHHmmss",System.Globalization.CultureInfo.InvariantCulture) + "."+fileExt;

            string filePhysicalPath = "";
            try
            {
                //Excel文件存放目录
                string _FilePath = PRINENOR.FX.Core.Config.ResourceConfig.GetDataImportResourcePhyRootFolder();
                if (!System.IO.Directory.Exists(_FilePath))
                    System.IO.Directory.CreateDirectory(_FilePath);

                filePhysicalPath = _FilePath + "\\" + fileNewName;

                fuFile.PostedFile.SaveAs(filePhysicalPath);

                // The path is remembered only after SaveAs succeeds, so a failed upload leaves the
                // earlier value in place.
                FilePhyPath = filePhysicalPath;
            }
            catch (Exception ex)
            {
                this.ShowNoteInfo("上传失败：" + ex.Message, Color.Red);
                return;
            }
            #endregion

            
            #region 加载Excel文件中的数据
            DataTable dtExcelRecords = null;
            try
            {
                dtExcelRecords = PRINENOR.Utils.ExcelHelper.LoadExcelFileToDataTable(filePhysicalPath);
            }
            catch (Exception ex)
            {
                this.ShowNoteInfo("加载Excel数据时发生异常：" + ex.Message, Color.Red);
                return;
            }
           #endregion

            #region 校验Excel文件中的数据

            int rowIdxExcel;
            string v_姓名, v_手机, v_员工类型,v_职务,v_备注 ;

            try
            {
                if (dtExcelRecords == null || dtExcelRecords.Rows.Count == 0)
                {
                    ShowNoteInfo("Excel数据文件中内容为空！", Color.Red);
                    return;
                }

                // The counter is incremented before use, so the first data row is reported as row
                // 2, with the header as row 1.
                rowIdxExcel = 1;// 行索引1对应第2行(0为第1行即标题行)

                foreach (DataRow dr in dtExcelRecords.Rows)
                {
                    rowIdxExcel++;

                    // The sheet must have columns named 姓名, 手机号, 员工类型, 职务 and 备注. A missing column
                    // throws, and the outer catch reports it.
                    v_姓名 = dr["姓名"].ToString();
                    v_手机 = dr["手机号"].ToString();
                    v_员工类型 = dr["员工类型"].ToString();
                    v_职务 = dr["职务"].ToString();
                    v_备注 = dr["备注"].ToString();

                    #region  基础数据校验
                    // Validation stops at the first failing row. ShowCheckErrorInfo also disables
                    // submit.
                    if (string.IsNullOrEmpty(v_姓名.Trim()))
                    {
                        ShowCheckErrorInfo(rowIdxExcel, "姓名不能为空！");
                        return;
                    }
                    if (string.IsNullOrEmpty(v_员工类型.Trim()))
                    {
                        ShowCheckErrorInfo(rowIdxExcel, "员工类型不能为空！");
                        return;
                    }

                    // The type is compared untrimmed against a fixed list, so " 01" is rejected
                    // even though it passes the blank check above.
                    if (new List<string>(){"01","02","03","04","05","99"}.Contains(v_员工类型) == false)
                    {
                        ShowCheckErrorInfo(rowIdxExcel, "员工类型无效！");
                        return;
                    }

                     if (string.IsNullOrEmpty(v_职务.Trim()))
                    {
                        ShowCheckErrorInfo(rowIdxExcel, "职务不能为空！");
                        return;
                    }
                    #endregion
                }//for
                
                // Besides hiding the note, this re-enables btnSubmit.
                ClearCheckErrorInfo();

                //通知用户校验结果
                PRINENOR.Utils.JsHelper2013.Alert(Page.ClientScript, this, "数据校验通过！");

                //将提交按钮设置为可用
                this.btnSubmit.Enabled = true;
            }
            catch (Exception ex)
            {
                ShowNoteInfo("校验Excel数据时发生异常：" + ex.Message, Color.Red);
                this.btnSubmit.Enabled = false;
                return;
            }
            #endregion

        }

        #region 显示校验Excel文件中的出错信息
        void ShowCheckErrorInfo(int rowNo, string errorMsg)
        {
            tr_note.Visible = true;
            lblNote.Text = "校验未通过：第 " + rowNo + " 行：" + errorMsg;
            lblNote.ForeColor = Color.Red;

            //将提交按钮设置为不可用
            this.btnSubmit.Enabled = false;
        }

        void ClearCheckErrorInfo()
        {
            tr_note.Visible = false;
            lblNote.Text = "";
            lblNote.ForeColor =System.Drawing.Color.Black;

            btnSubmit.Enabled = true;
        }
        #endregion

        /// <summary>
        /// 执行导入
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            #region 读取并校验导入Excel文件

            // Submit depends on a path stored by the check step. The file is read again here, but
            // its rows are not validated again.
            if (string.IsNullOrEmpty(FilePhyPath))
            {
                PRINENOR.Utils.JsHelper2013.Alert(Page.ClientScript, this, "请重新校验数据后再执行导入！");
                return;
            }

            DataTable dtExcelRecords = null;
            try
            {
                dtExcelRecords = PRINENOR.Utils.ExcelHelper.LoadExcelFileToDataTable(FilePhyPath);
            }
            catch (Exception ex)
            {
                ShowNoteInfo("加载Excel数据时发生异常：" + ex.Message, Color.Red);
                return;
            }
            if (dtExcelRecords == null || dtExcelRecords.Rows.Count == 0)
            {
                ShowNoteInfo("Excel数据文件中内容为空！", Color.Red);
                return;
            }
            #endregion 

            #region 将Excel文件中的数据导入数据库

            try
            {
                PRINENOR.Modules.Membershop.Core.Business.Basic.Duty bllBrand = new PRINENOR.Modules.Membershop.Core.Business.Basic.Duty();
                DataTable dt_Brand = null;
                DataRow[] drs = null;

                // All duties are loaded once up front so each row's duty can be looked up in
                // memory.
                dt_Brand = bllBrand.GetDataList("", "Duty_Code ASC");

                PRINENOR.BizComponents.SystemBasic.Entities.Models.DutyInfo dutyInfo;

                
                PRINENOR.BizComponents.SystemBasic.Entities.Models.EmployeeInfo empInfo = null;
                PRINENOR.Modules.Membershop.Core.Business.Basic.Employee bllEmp = new PRINENOR.Modules.Membershop.Core.Business.Basic.Employee();

                int cnt_Total = dtExcelRecords.Rows.Count;
                int cnt_OK = 0; int cnt_NO = 0;

                DataTable dtLog = new DataTable();
                dtLog.Columns.Add(new DataColumn("模板"));
                dtLog.Columns.Add(new DataColumn("导入结果"));
                dtLog.Columns.Add(new DataColumn("导入日志"));

                string v_姓名, v_手机, v_员工类型,v_职务,v_备注;
                string v_职务Code = "";

                foreach (DataRow dr in dtExcelRecords.Rows)
                {
                    v_姓名 = dr["姓名"].ToString();
                    v_手机 = dr["手机号"].ToString();
                    v_员工类型 = dr["员工类型"].ToString();
                    v_职务 = dr["职务"].ToString();
                    v_备注 = dr["备注"].ToString();
                    v_职务Code = "";

                    #region 保存数据
                    v_职务 = SecurityHelper.FiltrateSqlInjectionCharacters(v_职务 );
                    // The duty name is filtered before it goes into the DataTable.Select
                    // expression. When several duties share a name, the first match's code is
                    // used.
                    drs = dt_Brand.Select("Duty_Name='" + v_职务 + "'");
                    if (drs != null && drs.Length > 0)
                    {
                        v_职务Code = drs[0]["Duty_Code"].ToString();
                    }
                    else //如果该职务不存在则创建该职务
                    {
                        string _inputCode = "";
                        try
                        {
                            // If the pinyin conversion fails, the new duty's Input_Code stays
                            // empty.
                            _inputCode = PRINENOR.Utils.CodeChangeHelper.GetPinYinCodeUpper(v_职务);
                        }
                        catch { }
                        dutyInfo = new PRINENOR.BizComponents.SystemBasic.Entities.Models.DutyInfo()
                        {
                            Duty_Code = "",
                            Duty_Name = v_职务,
                            Input_Code = _inputCode,
                            Status = ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Normal).ToString("d"),
                            Shop_Code = base.ShopCode//应将创建的职务关联到门店
                        };

                        string _errorInfo = null;
                        string _newCode = null;

                        // When creating the duty fails, the row is logged and skipped. On success
                        // the duty list is reloaded, so later rows with the same duty name find it
                        // instead of creating it again.
                        bool rs = bllBrand.Add(dutyInfo, out _newCode,out _errorInfo);
                        if (!rs)
                        {
                            cnt_NO++;
                            AddImportLog(dtLog, v_姓名, "失败", "自动创建职务“" + v_职务 + "”失败：" + _errorInfo);
                            continue;
                        }
                        else
                        {
                            //重新获取一遍，避免重复新增
                            dt_Brand = bllBrand.GetDataList("", "Duty_Code ASC");

                            v_职务Code = _newCode;
                        }
                    }

                    try
                    {
                        // Fields the sheet does not provide are set to empty strings or
                        // DateHelper.NULL_DATE. The employee is always created in the current shop
                        // with on-the-job status.
                        empInfo = new PRINENOR.BizComponents.SystemBasic.Entities.Models.EmployeeInfo();

                        empInfo.Shop_Code = base.ShopCode;
                        empInfo.Employee_Name = v_姓名;
                        try //生成拼音简码
                        {
                            empInfo.Input_Code = PRINENOR.Utils.CodeChangeHelper.GetPinYinCodeUpper(empInfo.Employee_Name);
                        }
                        catch { }
                        empInfo.MobileNo = v_手机;
                        empInfo.Type_Code = v_员工类型;
                        empInfo.Duty_Code = v_职务Code;
                        empInfo.Sex = "";
                        empInfo.BirthDate = PRINENOR.Utils.DateHelper.NULL_DATE;
                        empInfo.IDCardNo = "";
                        empInfo.Contact_Address = "";
                        empInfo.Dept_Code = "";

                        empInfo.Status = ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.EmployeeStatus.OnTheJob).ToString("d");
                        empInfo.Create_Date = System.DateTime.Now;
                        empInfo.Operator_Code = base.EmployeeID;
                        empInfo.Operator_Name = base.EmployeeName;
                        empInfo.Is_SysDefine = "0";
                        empInfo.Is_Show = "1";

                        string _errorInfo = null;
                        // A false result is turned into an exception, so both kinds of failure are
                        // counted and logged in the catch below.
                        bool rs= bllEmp.Add(empInfo, out _errorInfo);
                        if (rs)
                        {
                            cnt_OK++;
                            continue;
                        }
                        else
                            throw new Exception(_errorInfo);
                    }
                    catch (Exception ex)
                    {
                        cnt_NO++;
                        AddImportLog(dtLog, v_姓名, "失败", ex.Message);
                    }
                    #endregion
                }

                tr_note.Visible = true;

                // Only a full success deletes the uploaded file and disables submit. With any
                // failure the file is kept, and the log is stored in Session under
                // EMPLOYEE_IMPORTLOG for the viewImportLog link.
                if (cnt_OK == cnt_Total)
                {
                    this.ShowNoteInfo("导入完毕！共 " + cnt_Total.ToString() + " 条记录， 全部导入成功！", Color.Green);
                    this.btnSubmit.Enabled = false;
                    try
                    {
                        System.IO.File.Delete(FilePhyPath);
                    }
                    catch { }
                }
                else
                {
                    this.Session["EMPLOYEE_IMPORTLOG"] = dtLog;
                    this.ShowNoteInfo("导入完毕！共 " + cnt_Total.ToString() + " 条记录， 成功导入 " + cnt_OK.ToString() + " 条，失败 " + cnt_NO.ToString() + " 条" 
                        + "(<a href='javascript:viewImportLog();' class='error'>点此查看导入日志</a>)"
                        
                        , Color.Red);
                }
            }
            catch (Exception ex)
            {
                this.ShowNoteInfo("导入数据时发生异常：" + ex.Message, Color.Red);
                return;
            }
            #endregion
        }

        /// <summary>
        /// Appends one log row. The first column receives whatever the caller passes, which here is
        /// the employee name.
        /// </summary>
        void AddImportLog(DataTable dtbLog, string templateCode, string importResult, string importDesc)
        {
            System.Data.DataRow dr = dtbLog.NewRow();

            dr["模板"] = templateCode;
            dr["导入结果"] = importResult;
            dr["导入日志"] = importDesc;

            dtbLog.Rows.Add(dr);
        }
  
        /// <summary>
        /// Unlike ShowCheckErrorInfo, this only shows a message and leaves btnSubmit's state
        /// unchanged.
        /// </summary>
        void ShowNoteInfo(string noteMsg, Color color)
        {
            tr_note.Visible = true;
            lblNote.Text = noteMsg;
            lblNote.ForeColor = color;
        }

       
    }
}
