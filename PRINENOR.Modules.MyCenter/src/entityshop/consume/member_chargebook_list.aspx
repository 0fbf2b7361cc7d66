<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.entityshop.consume.member_chargebook_list"
    CodeBehind="member_chargebook_list.aspx.cs" %>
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
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="日期" /></asp:DropDownList>
        从<prn:TextBox ID="txtBeginDate" runat="server" />
        到<prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server" OnItemDataBound="rpMain_ItemDataBound"><HeaderTemplate><table><tr><th>消费日期</th><th>消费单号</th><th>交易单号</th><th>消费方式</th><th>消费金额</th><th>付款方式</th><th>计次卡名称</th><th>划次数量</th><th>消费门店</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Consume_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Merchant_BizNo") %></td><td><%# Eval("BizNo") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.ConsumeBizTypeConverter.Convert_Value_ToText(Eval("Settle_Type").ToString()) %></td><td><%# Eval("Pay_Amount", "{0:F2}") %></td><td><%# Eval("PayType_Desc") %></td><td><%# Eval("PointCard_Name") %></td><td><%# Eval("PointCard_ConsumeQuantity") %></td><td><%# Eval("Shop_Name") %></td></tr><asp:Repeater ID="rpItems" runat="server"><HeaderTemplate><tr><td></td><td colspan="8"><table><tr><th>项目</th><th>规格</th><th>单位</th><th>单价</th><th>数量</th><th>金额</th><th>服务人员</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Item_Name") %></td><td><%# Eval("Item_Spec") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price", "{0:F2}") %></td><td><%# Eval("Quantity", "{0:0.##}") %></td><td><%# Eval("Charges", "{0:F2}") %></td><td><%# Eval("Waiter_Name") %></td></tr></ItemTemplate><FooterTemplate></table></td></tr></FooterTemplate></asp:Repeater></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
