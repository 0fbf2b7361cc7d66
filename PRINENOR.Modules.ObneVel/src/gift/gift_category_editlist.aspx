<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.gift.gift_category_editlist"
    CodeBehind="gift_category_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>礼品分类</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td></td><td>分类代码</td><td>分类名称</td><td>状态</td><td></td></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Category_Code") %>" /></td><td><%# Eval("Category_Code") %></td><td><%# Eval("Category_Name") %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.GiftCategoryStatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td><td><a href="gift_category_edit.aspx?categoryCode=<%# Eval("Category_Code") %>">修改</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater></div>
        <input type="button" value="启用" onclick="return listAct('Enable')" /> <input type="button" value="停用" onclick="return listAct('Disable')" /> <input type="button" value="删除" onclick="return listAct('Del')" />
        <a href="gift_category_edit.aspx">添加分类</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
