<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.goods.chargeitem_in_editlist"
    CodeBehind="chargeitem_in_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商品入库单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        类型 <asp:DropDownList ID="ddlInClass" runat="server" OnSelectedIndexChanged="ddlInClass_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="商品代码" /><asp:ListItem Value="2" Text="商品名称" /><asp:ListItem Value="3" Text="单号" /><asp:ListItem Value="4" Text="操作员" /><asp:ListItem Value="5" Text="供应商" /></asp:DropDownList>
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="入库日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td>单号</td><td>类型</td><td>代码</td><td>名称</td><td>单位</td><td>单价</td><td>数量</td><td>金额</td><td>日期</td><td>操作员</td><td>备注</td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Bill_No") %></td><td><%# Eval("In_Class_Name") %></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price", "{0:F2}") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Amount", "{0:F2}") %></td><td><%# Eval("Check_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Checker_Name") %></td><td><%# Eval("Remark") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div>合计数量 <%= TotalQuantity %>，合计金额 <%= TotalAmount.ToString("F2") %></div>
        <a href="chargeitem_in.aspx">入库</a>
    </form>
</body>
</html>
