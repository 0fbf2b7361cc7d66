/*
 * Returns the HTML nested-list markup of a member's downline for a request with
 * act=loadMemberRelationshipTree, starting from the member ID posted in hfMemberID.
 * LoadMemberRelationshipTree creates one StringBuilder and one counter and passes both by
 * reference into the recursive BuildRelationshipTree. That method queries the children of each
 * member by ParentID and descends into each child before closing its list item, so the lists nest
 * in the same shape as the relationships.
 */
using System;
using System.Text;
using System.Web;
using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.BizComponents.Member.Core.Business;

namespace PRINENOR.BizComponents.Member
{
    public partial class member_relationship : BasePage_Edit
    {
        /// <summary>
        /// One data-access object serves every recursive query made while handling the request.
        /// </summary>
        MemberRelationship memberRelationship = new MemberRelationship();

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool isSucceed = false;
                string retInfo = null;
                switch (act)
                {
                    case "loadMemberRelationshipTree":
                        // Response.End ends the request once the markup is written, so for this
                        // action the success and error handling below does not run; if building
                        // the tree fails, the error text is written in place of the markup.
                        Response.Write(this.LoadMemberRelationshipTree(out retInfo));
                        Response.End();
                        break;
                }

                if (isSucceed)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        retInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(retInfo);
                }
            }
        }

        private string LoadMemberRelationshipTree(out string errorInfo)
        {
            errorInfo = string.Empty;
            try
            {
                // The posted member is the root of the query but gets no node of its own; only its
                // descendants are rendered.
                string parentMemberID = Request.Form["hfMemberID"];


                var sb = new System.Text.StringBuilder();
                // Because the counter is passed by ref, it counts every call, leaf calls included,
                // rather than the tree depth.
                int counter = 0;
                this.BuildRelationshipTree(parentMemberID, ref sb, ref counter);

                return sb.ToString();
            }
            catch (Exception ex)
            {
                errorInfo = "构建会员下线关系树时发生异常：" + ex.Message;
                return errorInfo;
            }
        }

        /// <summary>
        /// 递归构建会员下线关系树
        /// </summary>
        private void BuildRelationshipTree(string memberID, ref System.Text.StringBuilder sb, ref int counter)
        {
            // The counter is raised before the empty check, so the first call always sees 1. A
            // root with no children produces an empty string.
            counter += 1;
            // Single quotes in the ID are doubled so the value stays inside the SQL string
            // literal, null is treated as empty, and children come back ordered by MemberID.
            var dt = this.memberRelationship.GetDataList("ParentID='" + (memberID ?? "").Replace("'", "''") + "'", "MemberID ASC");
            if (dt == null || dt.Rows.Count == 0)
            {
                return;
            }

            int count = dt.Rows.Count;
            if (count > 0)
            {
                // Only the outermost list gets the easyui-tree class. For example, with children A
                // and B, where A has child C, the root call is 1 (easyui-tree), A is 2 (plain ul),
                // C is 3 (no children) and B is 4.
                if (counter == 1)
                {
                    sb.AppendLine("<ul class='easyui-tree'>");
                }
                else
                {
                    sb.AppendLine("<ul>");
                }

                //增量遍历
                for (int i = 0; i < count; i++)
                {
                    string submemberID = dt.Rows[i]["MemberID"].ToString();
                    sb.AppendLine("<li>");
                    sb.AppendLine("<span>" + HttpUtility.HtmlEncode(submemberID) + "</span>");
                    // The recursive call comes before the closing li, so each child's own list is
                    // nested inside its item.
                    this.BuildRelationshipTree(submemberID, ref sb, ref counter);
                    sb.AppendLine("</li>");
                }
                sb.AppendLine("</ul>");
            }
        }
    }
}
