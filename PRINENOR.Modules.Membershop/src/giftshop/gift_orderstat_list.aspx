<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.giftshop.gift_orderstat_list"
    CodeBehind="gift_orderstat_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>礼品订购统计</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlOrderStatus" runat="server" OnSelectedIndexChanged="ddlOrderStatus_SelectedIndexChanged" AutoPostBack="true" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server" />
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>礼品编码</th><th>礼品名称</th><th>单位</th><th>兑换数量</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("TotalQuantity") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <div id="divResult"></div>
    </form>
</body>
</html>
