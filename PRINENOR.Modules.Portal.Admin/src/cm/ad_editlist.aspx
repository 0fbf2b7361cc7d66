<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.cm.ad_editlist"
    CodeBehind="ad_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server">
            <HeaderTemplate><table class="listTable"><tr><th></th><th>ID</th><th>广告名称</th><th>广告图片</th><th>排序</th></tr></HeaderTemplate>
            <ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Ad_ID") %>" /></td><td><%# Eval("Ad_ID") %></td><td><a href="ad_image_edit.aspx?zoneID=<%# Eval("Zone_ID") %>&adID=<%# Eval("Ad_ID") %>"><%# Eval("Ad_Name") %></a></td><td><%# Eval("Ad_FilePath") %></td><td><input type="hidden" name="txtItemID" value="<%# Eval("Ad_ID") %>" /><input type="text" name="txtOrderIndex" size="3" value="<%# Eval("Order_Index") %>" /></td></tr></ItemTemplate>
            <FooterTemplate></table><%= pageInfo %></FooterTemplate>
        </asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="删除" onclick="return listAct('Del')" /> <input type="button" value="保存排序" onclick="return postAct('updateOrderIndex')" /> <a href="ad_image_edit.aspx?zoneID=<%= Server.HtmlEncode(Request.QueryString["zoneID"]) %>">添加广告</a>
    </form>
</body>
</html>
