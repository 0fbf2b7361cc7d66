<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.giftshop.order_editlist"
    CodeBehind="order_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商城订单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        订单状态 <asp:DropDownList ID="ddlOrderStatus" runat="server" OnSelectedIndexChanged="ddlOrderStatus_SelectedIndexChanged" AutoPostBack="true" />
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server" ><asp:ListItem Value="1" Text="订单号" /><asp:ListItem Value="2" Text="会员ID" /><asp:ListItem Value="3" Text="会员姓名" /><asp:ListItem Value="4" Text="收货人" /><asp:ListItem Value="5" Text="收货人手机" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server" ><asp:ListItem Value="1" Text="下单日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><td></td><td>订单号</td><td>会员ID</td><td>会员姓名</td><td>收货人</td><td>收货人手机</td><td>积分</td><td>状态</td><td>下单日期</td><td></td></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Order_No") %></td><td><%# Eval("MemberID") %></td><td><%# Eval("Member_Name") %></td><td><%# Eval("Customer_Name") %></td><td><%# Eval("Customer_Mobile") %></td><td><%# Eval("Order_Costs") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.GiftShop.OrderStatusConverter.Convert_Value_ToText(Eval("Order_Status").ToString()) %></td><td><%# Eval("Create_Date") %></td><td><a href="order_view.aspx?orderID=<%# Eval("RID") %>">处理</a> <a href="order_print.aspx?orderID=<%# Eval("RID") %>">打印</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        撤销原因 <asp:DropDownList ID="ddlCXReason" runat="server" ><asp:ListItem Value="操作失误" Text="操作失误" /><asp:ListItem Value="客户要求" Text="客户要求" /><asp:ListItem Value="其他原因" Text="其他原因" /></asp:DropDownList>
        短信通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        <a href="gift_editlist.aspx">商城礼品</a> <a href="gift_orderstat_list.aspx">礼品订购统计</a>
        <input type="button" value="撤销选中的订单" onclick="return listAct('CX')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
