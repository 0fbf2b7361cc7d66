<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.sale.order_editlist"
    CodeBehind="order_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" Text="导出到Excel" OnClick="lbnExportToExcel_Click" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlOrderStatus" runat="server" OnSelectedIndexChanged="ddlOrderStatus_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="订单号" /><asp:ListItem Value="2" Text="会员ID" /><asp:ListItem Value="3" Text="会员名" /><asp:ListItem Value="4" Text="收货人姓名" /><asp:ListItem Value="5" Text="收货人手机" /></asp:DropDownList>
        关键字：<asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="下单日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"><tr><th>订单号</th><th>会员</th><th>金额</th><th>状态</th><th>支付</th><th>下单时间</th></tr></HeaderTemplate><ItemTemplate><tr><td><a href="order_view.aspx?orderID=<%# Eval("Order_ID") %>"><%# Eval("Order_No") %></a></td><td><%# Eval("Member_Name") %></td><td><%# Eval("Order_Charges", "{0:F2}") %></td><td><%# PRINENOR.Modules.Shop.Core.Enums.Order.Converter.StatusConverter.Convert_Value_ToText(Eval("Order_Status").ToString(), true) %></td><td><%# Eval("Is_Payed").ToString() == "1" ? "已支付" : "未支付" %></td><td><%# Eval("Create_Date") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
    </form>
</body>
</html>
