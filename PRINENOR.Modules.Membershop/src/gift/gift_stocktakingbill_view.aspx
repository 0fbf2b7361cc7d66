<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.gift.gift_stocktakingbill_view"
    CodeBehind="gift_stocktakingbill_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>盘点单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        单号 <%= hfStockBillNo.Value %> 盘点项目数 <asp:Literal ID="ltItemCount" runat="server" />
        <asp:HiddenField ID="hfStockBillID" runat="server" />
        <asp:HiddenField ID="hfStockBillNo" runat="server" />
        <a href="gift_stocktaking_itemlist.aspx?rid=<%= hfStockBillID.Value %>">盘点项目</a> <a href="gift_stocktaking_result.aspx?rid=<%= hfStockBillID.Value %>">盘点结果</a> <a href="gift_stocktaking_adjustedbills.aspx?stockBillID=<%= hfStockBillID.Value %>">校正生成的单据</a> <a href="gift_stocktaking_oprlog.aspx?rid=<%= hfStockBillID.Value %>">操作日志</a> <a href="gift_stocktaking_print.aspx?rid=<%= hfStockBillID.Value %>">打印</a> <a href="gift_stocktakingbill_editlist.aspx">盘点单列表</a>
    </form>
</body>
</html>
