<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.admin.query.product_salerank_list"
    CodeBehind="product_salerank_list.aspx.cs" %>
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
        <asp:DropDownList ID="ddlCategory" runat="server" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="" Text="全部分类" /></asp:DropDownList>
        下单日期 <asp:DropDownList ID="ddlDateRule" runat="server" />
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        排序 <asp:DropDownList ID="ddlOrderBy" runat="server" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="TotalCharges|DESC" Text="按销售额" /><asp:ListItem Value="TotalQuantity|DESC" Text="按销售量" /></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"><tr><th>商品编号</th><th>商品名称</th><th>销售量</th><th>销售额</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Product_Code") %></td><td><%# Eval("Product_Name") %></td><td><%# Eval("TotalQuantity", "{0:0.##}") %></td><td><%# Eval("TotalCharges", "{0:F2}") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater></div>
    </form>
</body>
</html>
