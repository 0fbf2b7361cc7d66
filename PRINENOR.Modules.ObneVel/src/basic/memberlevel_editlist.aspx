<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.basic.memberlevel_editlist"
    CodeBehind="memberlevel_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员级别</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <a href="memberlevel_edit.aspx">新增级别</a>
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>级别代码</th><th>级别名称</th><th>级别值</th><th>默认级别</th><th>状态</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("Level_Code")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Level_Name")) %></td><td><%# Eval("Level_Value") %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.MemberLevelConverter.IsDefaultConverter.Convert_Value_ToText(Eval("Is_Default").ToString()) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.MemberLevelConverter.StatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td><td><input type="checkbox" name="chkItem" value="<%# Eval("Level_Code") %>" /> <a href="memberlevel_edit.aspx?levelCode=<%# Eval("Level_Code") %>">修改</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <input type="button" value="启用" onclick="return listAct('Enable')" />
        <input type="button" value="停用" onclick="return listAct('Disable')" />
        <input type="button" value="删除" onclick="return listAct('Del')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
