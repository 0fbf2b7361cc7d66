<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.sms.sms_telbookcontactcategory_editlist"
    CodeBehind="sms_telbookcontactcategory_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>通讯录分类</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <a href="sms_telbookcontactcategory_edit.aspx">新增分类</a> <a href="sms_telbookcontact_edit.aspx">新增联系人</a> <a href="sms_send_free.aspx">自由发送短信</a>
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>分类代码</th><th>分类名称</th><th>状态</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("Category_Code")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Category_Name")) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.SMSTelBookContactCategoryStatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td><td><input type="checkbox" name="chkItem" value="<%# Eval("Category_Code") %>" /> <a href="sms_telbookcontactcategory_edit.aspx?categoryCode=<%# Eval("Category_Code") %>">修改</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <input type="button" value="启用" onclick="return listAct('Enable')" />
        <input type="button" value="停用" onclick="return listAct('Disable')" />
        <input type="button" value="删除" onclick="return listAct('Del')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
