/*
 * Renders into the ltTree literal a member's downline tree, from the memberid query value down to
 * a configured number of levels. LoadMemberRelationshipTree writes the root node from the member
 * entity (ID, name and mobile number), then calls the recursive BuildRelationshipTree with depth
 * 0. Each level is read by ParentID, and the depth counter is passed by value, so it tracks
 * nesting rather than the number of calls. Child nodes become links to a viewMemberDetail script
 * call, whose arguments are built by ScriptArgument.
 */
using System;
using System.Text;
using System.Web;
using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.Member
{
    public partial class member_relationship_tree : BasePage_Edit
    {
        MemberRelationship memberRelationship = new MemberRelationship();

        protected void Page_Load(object sender, EventArgs e)
        {
            string memberID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["memberid"]);
            string retInfo = null;
            this.ltTree.Text = this.LoadMemberRelationshipTree(memberID, out retInfo);
        }

        private string LoadMemberRelationshipTree(string memberID, out string errorInfo)
        {
            errorInfo = string.Empty;
            try
            {
                var sb = new System.Text.StringBuilder();
                int counter = 0;

                // An empty member ID renders an empty tree without querying.
                if (string.IsNullOrEmpty(memberID))
                {
                    return "";
                }

                //加载首个节点
                var memberInfo = new Member.Core.Business.Member().GetEntity(memberID);
                // If GetEntity throws or returns null, the exception is caught below and its
                // message becomes the literal's text.
                string nodeText = HttpUtility.HtmlEncode(memberID + "," + memberInfo.MemberName + "," + memberInfo.MobileNo);

                sb.AppendLine("<ul class='easyui-tree' data-options=\"lines:true\">");
                sb.AppendLine("<li>");
                sb.AppendLine("<span>" + nodeText + "</span>");
                // The root list is opened here, so the recursion begins at depth 0 for the root's
                // children.
                this.BuildRelationshipTree(memberID, ref sb, counter);
                sb.AppendLine("</li>");
                sb.AppendLine("</ul>");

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
        private void BuildRelationshipTree(string memberID, ref System.Text.StringBuilder sb, int counter)
        {
            // Quotes are doubled to keep the ID inside the SQL literal; the columns read below
            // come from this result.
            var dt = this.memberRelationship.GetDataList("ParentID='" + (memberID ?? "").Replace("'", "''") + "'", "MemberID ASC");
            if (dt == null || dt.Rows.Count == 0)
            {
                return;
            }

            #region 控制下级关系级数

            // Depth is checked only after a member is known to have children. With
            // Member_Commission_MaxLevel 3, depths 1 to 3 are rendered and a call at depth 4
            // returns; with 0, no descendants appear.
            counter += 1;
            if (counter >= this.SystemConfig.BizConfigInfo.Member_Commission_MaxLevel + 1)
            {
                return;
            }

            #endregion

            int count = dt.Rows.Count;
            if (count > 0)
            {
                // The direct children of the root get the easyui-tree class, and deeper lists get
                // plain ul tags with lines enabled.
                if (counter == 1)
                {
                    sb.AppendLine("<ul class='easyui-tree' data-options=\"lines:true\">");
                }
                else
                {
                    sb.AppendLine("<ul data-options=\"lines:true\">");
                }

                //增量遍历
                for (int i = 0; i < count; i++)
                {
                    string submemberID = dt.Rows[i]["MemberID"].ToString();

                    string memberName = dt.Rows[i]["Member_Name"].ToString();
                    string mobileNo = dt.Rows[i]["MobileNo"].ToString();
                    // The visible text is HTML-encoded separately from the script arguments, which
                    // need a different escaping.
                    string nodeText = HttpUtility.HtmlEncode(submemberID + "," + memberName + "," + mobileNo);

                    sb.AppendLine("<li>");
                    sb.AppendLine("<span><a href=\"javascript:viewMemberDetail('" + ScriptArgument(submemberID) + "','" + ScriptArgument(memberName) + "');\">" + nodeText + "</a></span>");
                    this.BuildRelationshipTree(submemberID, ref sb, counter);
                    sb.AppendLine("</li>");
                }
                sb.AppendLine("</ul>");
            }
        }

        /// <summary>
        /// 生成可放入 href 中 javascript 字符串参数的文本
        /// </summary>
        private static string ScriptArgument(string value)
        {
            string script = HttpUtility.JavaScriptStringEncode(value ?? "").Replace("%", "\\u0025");
            // The result is then attribute-encoded because it sits inside the double-quoted href.
            return HttpUtility.HtmlAttributeEncode(script);
        }
    }
}
