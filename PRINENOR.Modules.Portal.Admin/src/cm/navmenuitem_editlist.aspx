<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.cm.navmenuitem_editlist"
    CodeBehind="navmenuitem_editlist.aspx.cs" %>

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
        <asp:DropDownList ID="ddlSiteType" runat="server" OnSelectedIndexChanged="ddlSiteType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlItemType" runat="server" OnSelectedIndexChanged="ddlItemType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlItemStatus" runat="server" OnSelectedIndexChanged="ddlItemStatus_SelectedIndexChanged" AutoPostBack="true" />
        关键字：<asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server">
            <HeaderTemplate><table class="listTable"><tr><th></th><th>ID</th><th>菜单名称</th><th>链接</th><th>站点</th><th>类型</th><th>排序</th><th>状态</th></tr></HeaderTemplate>
            <ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("RID") %></td><td><a href="../basic/navmenuitem_edit.aspx?RID=<%# Eval("RID") %>"><%# Eval("Item_Name") %></a></td><td><%# Eval("Item_Link") %></td><td><%# PRINENOR.Modules.Portal.Core.Enums.NavMenuItem.Converter.SiteTypeConverter.Convert_Value_ToText(Eval("Site_Type").ToString()) %></td><td><%# PRINENOR.Modules.Portal.Core.Enums.NavMenuItem.Converter.ItemTypeConverter.Convert_Value_ToText(Eval("Item_Type").ToString()) %></td><td><input type="hidden" name="txtItemID" value="<%# Eval("RID") %>" /><input type="text" name="txtOrderIndex" size="3" value="<%# Eval("Order_Index") %>" /></td><td><%# PRINENOR.Modules.Portal.Core.Enums.DictDataStatus.Converter.Convert_Value_ToText(Eval("Status").ToString()) %></td></tr></ItemTemplate>
            <FooterTemplate></table><%= pageInfo %></FooterTemplate>
        </asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="启用" onclick="return listAct('Enable')" /> <input type="button" value="停用" onclick="return listAct('Disable')" /> <input type="button" value="删除" onclick="return listAct('Del')" />
        <input type="button" value="保存排序" onclick="return postAct('updateOrderIndex')" /> <a href="../basic/navmenuitem_edit.aspx">添加菜单</a> <a href="../basic/update_navmenu.aspx">更新导航</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            // Act answers its actions in plain words (删除成功！, 操作完毕！...): shown, then the rows reloaded
            var listReloading = false;
            function receiveServerResult(r) {
                if (r.indexOf('ERROR|') == 0) { showResult(r.substring(6)); return; }
                var rows = r == '' || r.indexOf('<') >= 0;
                if (rows) document.getElementById('divMainData').innerHTML = r; else showResult(r);
                if (!rows && !listReloading) { listReloading = true; setTimeout(function () { ObvaLinPager_pageTo(listPage); }, 0); } else listReloading = false;
            }
        </script>
    </form>
</body>
</html>
