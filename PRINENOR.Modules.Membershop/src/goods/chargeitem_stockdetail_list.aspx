<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_stockdetail_list"
    CodeBehind="chargeitem_stockdetail_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>规格库存</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>商品编码</th><th>商品名称</th><th>规格描述</th><th>单位</th><th>零售单价</th><th>库存数量</th><th>库存金额</th><th>库存状态</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Item_Spec") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Spec_Price") %></td><td><%# Eval("Stock_Count") %></td><td><%# Eval("Stock_Amount") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.StockManage.StockStatusConverter.Convert_Value_ToText(Eval("Stock_Status").ToString(), true) %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <a href="chargeitem_stocklist.aspx">库存</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
