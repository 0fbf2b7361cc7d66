<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.MyCenter.giftshop.myorder_list"
    CodeBehind="myorder_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>我的订单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlOrderStatus" runat="server" OnSelectedIndexChanged="ddlOrderStatus_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="订单号" /><asp:ListItem Value="4" Text="收货人" /><asp:ListItem Value="5" Text="收货人手机" /></asp:DropDownList>
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="日期" /></asp:DropDownList>
        从<prn:TextBox ID="txtBeginDate" runat="server" />
        到<prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th></th><th>订单号</th><th>积分</th><th>状态</th><th>下单日期</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><a href="order_view.aspx?RID=<%# Eval("RID") %>"><%# Eval("Order_No") %></a></td><td><%# Eval("Order_Costs") %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.GiftShop.OrderStatusConverter.Convert_Value_ToText(Eval("Order_Status").ToString()) %></td><td><%# Eval("Create_Date") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        取消原因：<asp:DropDownList ID="ddlCXReason" runat="server"><asp:ListItem>不想要了</asp:ListItem><asp:ListItem>收货信息填写错误</asp:ListItem><asp:ListItem>其他原因</asp:ListItem></asp:DropDownList> <input type="button" value="取消订单" onclick="return listAct('CX')" />
        <a href="gift_list.aspx">礼品商城</a> <a href="../default.aspx">会员中心</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
