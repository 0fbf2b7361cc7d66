/*
 * Adds or edits a teacher record. A first GET with a teacherID fills the form from the stored
 * entity; without one the form starts empty. The form then submits to this page with act=add or
 * act=update. Those handlers read values straight from Request.Form, validate the name, save
 * through Teacher and reply with ResponseOk or ResponseError. act=deleteImage clears the photo of
 * the record given by keyID and redirects back to the edit view.
 */
using System;

using System.Data;

using System.Threading;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.Modules.Portal.WebBase;

using PRINENOR.Modules.Portal.Core;
using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Portal.Core.Models.CM;

using PRINENOR.Controls;





namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class teacher_edit : BasePage_Edit
    {
        /// <summary>
        /// Set to 1 for edit; stays 0 (add) when teacherID reads as -1.
        /// </summary>
        public int editMode;//标识增加or修改标签 
        private int teacherID;//teacherID 

        public TeacherInfo teacherInfo = new TeacherInfo();
        private Teacher teacher = new Teacher();


        protected void Page_Load(object sender, EventArgs e)
        {
            #region [ 专用Action ]

            // act requests are handled before any form binding, and add and update end here in
            // ResponseOk or ResponseError.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool opSuccess = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add": opSuccess = Add(out errorInfo); break;
                    case "update": opSuccess = Update(out errorInfo); break;
                    case "deleteImage": DeleteImage(); break;

                }
                if (opSuccess) { ResponseOk(); return; }
                if (string.IsNullOrEmpty(act)) { errorInfo = "未知的参数值：act=" + act; }
                ResponseError(errorInfo); return;
            }

            #endregion


            // -1 is treated as no id, which keeps the page in add mode.
            teacherID = context.GetIntFromQueryString("teacherID");

            //标记当前操作是“修改”还是“添加”
            if (teacherID != -1)
            {
                editMode = 1;
            }

            if (!Page.IsPostBack)
            {
                LoadCategories();

                if (editMode == 1) //修改 
                {
                    teacherInfo = teacher.GetEntity(teacherID);
                    // A RID of 0 counts as not found, the same as null, and Response.End stops the
                    // page before any field is filled.
                    if (teacherInfo == null || teacherInfo.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    // SelectedValue throws when the stored value is not among the items; the catch
                    // leaves the list cleared.
                    try { ddlCategories.ClearSelection(); ddlCategories.SelectedValue = teacherInfo.Category_ID.ToString(); }
                    catch { }
                    try { ddlSex.ClearSelection(); ddlSex.SelectedValue = teacherInfo.Teacher_Sex; }
                    catch { }
                    // Add and Update store the name and BeGoodAt HTML-encoded, so they are decoded
                    // for display to avoid encoding them twice on resave.
                    txtTeacherName.Text = StringHelper.HtmlDecode(teacherInfo.Teacher_Name);
                    txtBeGoodAt.Text = StringHelper.HtmlDecode(teacherInfo.BeGoodAt);
                    txtTeacherPhoto.Text = teacherInfo.Teacher_Photo;
                    txtTeacherAge.Text = teacherInfo.Teacher_Age;
                    // hfKey carries the record id to Update, which reads it from Request.Form and
                    // not from the query string.
                    hfKey.Value = teacherInfo.RID.ToString();
                }
                
            }
        }


        #region [ LoadCategories ]

        private void LoadCategories()
        {
            TeacherCategory category = new TeacherCategory();
            DataTable dt = category.GetDataList("", "Category_ID ASC");
            ddlCategories.DataSource = dt;
            ddlCategories.DataTextField = "Category_Name";
            ddlCategories.DataValueField = "Category_ID";
            ddlCategories.DataBind();
        }

        #endregion


        #region [ 增加操作 ]

        /// <summary>
        /// Reads posted values by control name, so these keys must match the control IDs in the
        /// markup. int.Parse on ddlCategories throws when no category is posted, and that is
        /// reported as an assignment failure. New records get the current employee, the current
        /// time and Released status before Teacher.Add. errorInfo is reset to null so that only the
        /// message from Add is returned.
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            teacherInfo = new TeacherInfo();
            try
            {
                teacherInfo.Category_ID = int.Parse(Request.Form["ddlCategories"]);

                teacherInfo.Teacher_Name = StringHelper.HtmlEncode(Request.Form["txtTeacherName"]);
                teacherInfo.Teacher_Sex = Request.Form["ddlSex"];
                teacherInfo.Teacher_Age = Request.Form["txtTeacherAge"];
                teacherInfo.BeGoodAt = StringHelper.HtmlEncode(Request.Form["txtBeGoodAt"]);
                teacherInfo.Teacher_Photo = Request.Form["txtTeacherPhoto"];
                teacherInfo.Teacher_Intro = Request.Form["txtContent"];
                // The empty check runs after encoding, and the "01|" prefix becomes part of the
                // text passed to ResponseError.
                if (string.IsNullOrEmpty(teacherInfo.Teacher_Name)) { errorInfo = "01|[姓名]该项不能为空!"; return false; };
            }
            catch (Exception ex) { errorInfo = "数据赋值及校验失败：" + ex.Message; return false; }

            try
            {
                teacherInfo.Add_Date = System.DateTime.Now;
                teacherInfo.Add_Operator_Code = EmployeeID;
                teacherInfo.Add_Operator_Name = EmployeeName;
                teacherInfo.Status = PRINENOR.Modules.Portal.Core.Enums.Teacher.Status.Released;
                errorInfo = null;
                bool opSuccess = teacher.Add(teacherInfo, ref errorInfo);
                if (opSuccess) { return true; }
                else { return false; }
            }
            catch (Exception ex) { errorInfo = "执行添加时发生异常：" + ex.Message; return false; }
        }

        #endregion


        #region [ 修改操作 ]

        /// <summary>
        /// Loads the stored entity first, so fields not on the form, such as the Add_ stamps and
        /// Status, keep their stored values when the whole entity is written back through
        /// Teacher.Update.
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            string keyID = Request.Form["hfKey"];
            try
            {
                // A missing or non-numeric hfKey throws in int.Parse and is reported as a failure
                // to load the source data.
                teacherInfo = teacher.GetEntity(int.Parse(keyID));

            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            string oldstatus = teacherInfo.Status;
            try
            {
                teacherInfo.Category_ID = int.Parse(Request.Form["ddlCategories"]);
                teacherInfo.Teacher_Name = StringHelper.HtmlEncode(Request.Form["txtTeacherName"]);
                teacherInfo.Teacher_Sex = Request.Form["ddlSex"];
                teacherInfo.Teacher_Age = Request.Form["txtTeacherAge"];
                teacherInfo.BeGoodAt = StringHelper.HtmlEncode(Request.Form["txtBeGoodAt"]);
                teacherInfo.Teacher_Photo = Request.Form["txtTeacherPhoto"];
                teacherInfo.Teacher_Intro = Request.Form["txtContent"];
                if (string.IsNullOrEmpty(teacherInfo.Teacher_Name)) { errorInfo = "01|[姓名]该项不能为空!"; return false; };
            }
            catch (Exception ex) { errorInfo = "数据赋值及校验失败：" + ex.Message; return false; }

            try
            {
                errorInfo = null;
                bool opSuccess = teacher.Update(teacherInfo, ref errorInfo);
                if (opSuccess) { return true; }
                else { return false; }
            }
            catch (Exception ex) { errorInfo = "执行更新时发生异常：" + ex.Message; return false; }
        }

        #endregion


        #region [ DeleteImage ]

        /// <summary>
        /// Parses keyID, asks Teacher to clear the record's resources and blanks the stored photo
        /// path. It then redirects to this page in edit mode so the form reloads without the image.
        /// </summary>
        private void DeleteImage()
        {
            int keyID = 0;
            try
            {
                keyID = int.Parse(Request.QueryString["keyID"]);
            }
            catch (Exception)
            {
                Response.Write("参数[teacherID]的值无效！");
                Response.End();
            }
            try
            {
                string errorInfo = null;
                if (teacher.ClearResources(keyID, ref errorInfo))
                {
                    teacher.UpdateImage(keyID.ToString(),string.Empty);
                    Response.Redirect(Request.CurrentExecutionFilePath + "?teacherID=" + keyID, true);
                }
                else
                {
                    Response.Write(errorInfo);
                    Response.End();
                }
            }
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                Response.Write("删除失败：" + ex.Message);
                Response.End();
            }
        }

        #endregion


    }
}
