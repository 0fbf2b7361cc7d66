<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.cm.adzone_editlist"
    CodeBehind="adzone_editlist.aspx.cs" %>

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
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" />
        <asp:Repeater ID="rpMain" runat="server">
            <HeaderTemplate><table class="listTable"></HeaderTemplate>
            <ItemTemplate><tr><td><%# Eval("Zone_ID") %></td><td><%# Eval("Zone_Name") %></td></tr></ItemTemplate>
            <FooterTemplate></table><%= pageInfo %></FooterTemplate>
        </asp:Repeater>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divMainData"></div>
    </form>
</body>
</html>
