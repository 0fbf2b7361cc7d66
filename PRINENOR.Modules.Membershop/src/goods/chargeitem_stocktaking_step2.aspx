<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_stocktaking_step2"
    CodeBehind="chargeitem_stocktaking_step2.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>选择盘点项目</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        已选项目数 <asp:Literal ID="ltItemCount" runat="server" />
        <asp:HiddenField ID="hfStockBillID" runat="server" />
        <a href="chargeitem_stocktaking_takeitem.aspx?rid=<%= hfStockBillID.Value %>">添加盘点项目</a> <a href="chargeitem_stocktaking_itemeditlist.aspx?rid=<%= hfStockBillID.Value %>">已选项目</a>
        <input type="button" value="完成创建，开始盘点" onclick="return postAct('finish', 'chargeitem_stocktaking_step3.aspx?rid=<%= hfStockBillID.Value %>')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
