<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_stocktaking_step3"
    CodeBehind="chargeitem_stocktaking_step3.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>盘点中</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        盘点项目数 <asp:Literal ID="ltItemCount" runat="server" />
        <asp:HiddenField ID="hfStockBillID" runat="server" />
        <asp:HiddenField ID="hfStockBillNo" runat="server" />
        <a href="chargeitem_stocktaking_printemptybill.aspx?rid=<%= hfStockBillID.Value %>">打印空白盘点表</a> <a href="chargeitem_stocktaking_fillresult.aspx?rid=<%= hfStockBillID.Value %>">录入盘点结果</a> <a href="chargeitem_stocktaking_itemlist.aspx?rid=<%= hfStockBillID.Value %>">盘点项目</a> <a href="chargeitem_stocktaking_oprlogs.aspx?rid=<%= hfStockBillID.Value %>">操作日志</a> <a href="chargeitem_stocktakingbill_editlist.aspx">盘点单列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
