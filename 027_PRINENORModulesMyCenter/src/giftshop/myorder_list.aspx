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
        <asp:DropDownList ID="ddlSearchField" runat="server" />
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server" />
        <prn:TextBox ID="txtBeginDate" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" />
        <asp:Repeater ID="rpMain" runat="server" OnItemDataBound="rpMain_ItemDataBound"><ItemTemplate><div class="row"><a href="order_view.aspx?orderID=<%# Eval("RID") %>"><%# Eval("Order_No") %></a> <%# Eval("Create_Date", "{0:yyyy-MM-dd HH:mm}") %> <%# Eval("Order_Costs", "{0:0}") %>积分 <%# PRINENOR.Modules.Membershop.Core.Enums.GiftShop.OrderStatusConverter.Convert_Value_ToText(Eval("Order_Status").ToString()) %> <a href="javascript:act('CX', <%# Eval("RID") %>)">取消</a></div><asp:Repeater ID="rpItems" runat="server"><ItemTemplate><div class="row"><%# Eval("Item_Name") %> × <%# Eval("Quantity", "{0:0}") %></div></ItemTemplate></asp:Repeater></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="list"></div>
        <script type="text/javascript">
            function receiveServerResult(r) { if (r.indexOf('1|') == 0 || r.indexOf('0|') == 0) { alert(r.substring(2)); doCallBack('PageTo|$|1'); } else document.getElementById('list').innerHTML = r; }
            function act(name, id) { doCallBack(name + '|' + id + '$|1'); }
            window.onload = function () { doCallBack('PageTo|$|1'); };
        </script>
    </form>
</body>
</html>
