<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_stocktaking_adjustedbills"
    CodeBehind="chargeitem_stocktaking_adjustedbills.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>校正生成的单据</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><td>单号</td><td>类型</td><td></td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Bill_No") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.StockManage.StockAdjustedBillTypeConverter.Convert_Value_ToText(Eval("Bill_Type").ToString(), false) %></td><td><a href="chargeitem_inbill_view.aspx?billNo=<%# Eval("Bill_No") %>">入库单</a> <a href="chargeitem_outbill_view.aspx?billNo=<%# Eval("Bill_No") %>">出库单</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <div id="divResult"></div>
    </form>
</body>
</html>
