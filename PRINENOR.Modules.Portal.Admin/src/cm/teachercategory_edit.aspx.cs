/*
 * Adds or renames a teacher category. A first GET with a categoryID loads the stored name into the
 * form. The form then posts with act=add or act=update, which is handled before any form binding
 * and answered with ResponseOk or ResponseError. Names are HTML-encoded when saved and decoded for
 * display.
 */
using System;


using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.Modules.Portal.WebBase;

using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Portal.Core.Models.CM;

using PRINENOR.Controls;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class teachercategory_edit : BasePage_Edit
    {
        public TeacherCategoryInfo categoryInfo = new TeacherCategoryInfo();
        private TeacherCategory category = new TeacherCategory();
        /// <summary>
        /// Set to 1 for edit when categoryID is present; otherwise it stays 0 for add.
        /// </summary>
        public int editMode;//标识增加or修改标签 
        private int categoryID;//栏目ID 

        protected void Page_Load(object sender, EventArgs e)
        {
            #region [ 专用Action ]

            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lower-casing makes act case-insensitive, so "Update" matches "update".
                act = act.ToLower();
                bool opSuccess = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add": opSuccess = Add(out errorInfo); break;
                    case "update": opSuccess = Update(out errorInfo); break;
                        
                }
                if (opSuccess) { ResponseOk(); return; }
                if (string.IsNullOrEmpty(act)) { errorInfo = "未知的参数值：act=" + act; }
                ResponseError(errorInfo); return;
            }

            #endregion


            categoryID = context.GetIntFromQueryString("categoryID");

            //标记当前操作是“修改”还是“添加”
            if (categoryID != -1)
            {
                editMode = 1;
            }

            if (!Page.IsPostBack)
            {
                if (editMode == 1) //修改 
                {
                    categoryInfo = category.GetEntity(categoryID);
                    // A Category_ID of 0 counts as not found, the same as null.
                    if (categoryInfo == null || categoryInfo.Category_ID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    // The stored name is HTML-encoded, so it is decoded before it is shown, to
                    // avoid encoding it twice on resave.
                    txtCategoryName.Text = StringHelper.HtmlDecode(categoryInfo.Category_Name);
                    hfKey.Value = categoryInfo.Category_ID.ToString();
                }
            }
        }

        #region [ 增加操作 ]

        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            categoryInfo = new TeacherCategoryInfo();
            try
            {
                // The empty check below runs on the encoded value, so a missing field fails with
                // the "01|" message.
                categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                if (string.IsNullOrEmpty(categoryInfo.Category_Name)) { errorInfo = "01|[分类名称]该项不能为空!"; return false; };
            }
            catch (Exception ex) { errorInfo = "数据赋值及校验失败：" + ex.Message; return false; }

            try
            {
                errorInfo = null;
                bool opSuccess = category.Add(categoryInfo, ref errorInfo);
                if (opSuccess) { return true; }
                else { return false; }
            }
            catch (Exception ex) { errorInfo = "执行添加时发生异常：" + ex.Message; return false; }
        }

        #endregion


        #region [ 修改操作 ]

        /// <summary>
        /// Loads the stored entity, keeps its current name, puts the posted name in its place and
        /// passes both names to category.Update, which takes the old name as a separate argument.
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            int keyID = int.Parse(Request.Form["hfKey"]);
            string forUpdate_oldCategoryName = null;
            try
            {
                categoryInfo = category.GetEntity(keyID);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // Captured before the new value is assigned; after the next block, categoryInfo holds
            // only the new name.
            forUpdate_oldCategoryName = categoryInfo.Category_Name;
            try
            {
                categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                // Rejects an empty name with the same "01|" error format that Add uses.
                if (string.IsNullOrEmpty(categoryInfo.Category_Name)) { errorInfo = "01|[分类名称]该项不能为空!"; return false; };
            }
            catch (Exception ex) { errorInfo = "数据赋值及校验失败：" + ex.Message; return false; }

            try
            {
                errorInfo = null;
                bool opSuccess = category.Update(categoryInfo, forUpdate_oldCategoryName, ref errorInfo);
                if (opSuccess) { return true; }
                else { return false; }
            }
            catch (Exception ex) { errorInfo = "执行更新时发生异常：" + ex.Message; return false; }
        }

        #endregion



    }
}
