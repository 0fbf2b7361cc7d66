<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.cm.friendlinkitem_editlist"
    CodeBehind="friendlinkitem_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlCategories" runat="server" OnSelectedIndexChanged="ddlCategories_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
        关键字：<asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server">
            <HeaderTemplate><table class="listTable"><tr><th></th><th>ID</th><th>链接名称</th><th>链接地址</th><th>分类</th><th>排序</th><th>状态</th></tr></HeaderTemplate>
            <ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("LinkItem_ID") %>" /></td><td><%# Eval("LinkItem_ID") %></td><td><a href="friendlinkitem_edit.aspx?linkItemID=<%# Eval("LinkItem_ID") %>"><%# Eval("LinkItem_Name") %></a></td><td><%# Eval("LinkItem_Url") %></td><td><%# Eval("Category_ID") %></td><td><input type="hidden" name="txtItemID" value="<%# Eval("LinkItem_ID") %>" /><input type="text" name="txtOrderIndex" size="3" value="<%# Eval("Order_Index") %>" /></td><td><%# PRINENOR.Modules.Portal.Core.Enums.Friendlink.Converter.StatusConverter.Convert_Value_ToText(Eval("Status").ToString(), true) %></td></tr></ItemTemplate>
            <FooterTemplate></table><%= pageInfo %></FooterTemplate>
        </asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="发布" onclick="return listAct('Release')" /> <input type="button" value="关闭" onclick="return listAct('Close')" /> <input type="button" value="删除" onclick="return listAct('Del')" /> <input type="button" value="保存排序" onclick="return postAct('updateOrderIndex')" /> <a href="friendlinkitem_edit.aspx">添加链接</a>
    </form>
</body>
</html>
