<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.gift.gift_stockbook"
    CodeBehind="gift_stockbook.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>礼品台账</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <prn:TextBox ID="txtItemName" runat="server" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>业务发生时间</th><th>类型</th><th>单号</th><th>方向</th><th>发生数量</th><th>上期结存</th><th>本期结存</th><th>单价</th><th>金额</th><th>往来单位</th><th>操作员</th><th>摘要</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Operate_Date") %></td><td><%# Eval("Class_Name") %></td><td><%# Eval("Biz_No") %></td><td><%# Eval("Direction") %></td><td><%# Eval("This_Quantity") %></td><td><%# Eval("Pre_Quantity") %></td><td><%# Eval("After_Quantity") %></td><td><%# Eval("Price") %></td><td><%# Eval("Amount") %></td><td><%# Eval("TradingObject_Name") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Remark") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
