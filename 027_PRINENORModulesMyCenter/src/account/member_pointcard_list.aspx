<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.account.member_pointcard_list"
    CodeBehind="member_pointcard_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><ItemTemplate><div class="row"><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem.ToString() %></div></ItemTemplate><FooterTemplate><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divResult"></div>
    </form>
</body>
</html>
