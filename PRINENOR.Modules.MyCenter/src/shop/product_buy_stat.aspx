<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.shop.product_buy_stat"
    CodeBehind="product_buy_stat.aspx.cs" %>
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
        <asp:DropDownList ID="ddlCategory" runat="server" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlDateRule" runat="server" />
        <prn:TextBox ID="txtBeginDate" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:DropDownList ID="ddlOrderBy" runat="server" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged" AutoPostBack="true" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" /> <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table><tr><th>商品编码</th><th>商品名称</th><th>销售数量</th><th>销售金额</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Product_Code") %></td><td><%# Eval("Product_Name") %></td><td><%# Eval("TotalQuantity", "{0:0.##}") %></td><td><%# Eval("TotalCharges", "{0:F2}") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <div id="list"></div>
        <script type="text/javascript">
            function receiveServerResult(r) { document.getElementById('list').innerHTML = r; }
            window.onload = function () { doCallBack('PageTo|$|1'); };
        </script>
    </form>
</body>
</html>
