<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.giftshop.myorder_list"
    CodeBehind="myorder_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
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
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server" OnItemDataBound="rpMain_ItemDataBound"><ItemTemplate><div class="row"><a href="order_view.aspx?orderID=<%# Eval("RID") %>"><%# Eval("Order_No") %></a> <%# Eval("Create_Date", "{0:yyyy-MM-dd HH:mm}") %> <%# Eval("Order_Costs", "{0:0}") %>积分 <%# PRINENOR.Modules.Membershop.Core.Enums.GiftShop.OrderStatusConverter.Convert_Value_ToText(Eval("Order_Status").ToString()) %> <a href="javascript:act('CX', <%# Eval("RID") %>)">取消</a></div><asp:Repeater ID="rpItems" runat="server"><ItemTemplate><div class="row"><%# Eval("Item_Name") %> × <%# Eval("Quantity", "{0:0}") %></div></ItemTemplate></asp:Repeater></ItemTemplate><FooterTemplate><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
        <script type="text/javascript">
            function act(name, id) { doCallBack(name + '|' + id + '$|' + listPage); }
        </script>
    </form>
</body>
</html>
