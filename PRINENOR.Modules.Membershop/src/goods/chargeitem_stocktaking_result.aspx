<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_stocktaking_result"
    CodeBehind="chargeitem_stocktaking_result.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>盘点结果</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><td>编码</td><td>名称</td><td>规格</td><td>单位</td><td>账存</td><td>实存</td></tr></HeaderTemplate><ItemTemplate><tr<%# SetRowStyle(Eval("Account_Quantity").ToString(), Eval("Real_Quantity").ToString()) %>><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Item_Spec") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Account_Quantity") %></td><td><%# Eval("Real_Quantity") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfStockBillID" runat="server" />
        校正方式 <asp:RadioButtonList ID="rblAdjustType" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="生成盘盈入库单、盘亏出库单" Selected="True" /><asp:ListItem Value="2" Text="直接校正库存" /></asp:RadioButtonList>
        <input type="hidden" name="stockBillID" value="<%= hfStockBillID.Value %>" /><input type="hidden" name="adjustType" id="adjustType" />
        <input type="button" value="校正库存" onclick="document.getElementById('adjustType').value = document.querySelector('input[name=rblAdjustType]:checked').value; return postAct('adjustStock')" />
        <a href="chargeitem_stocktaking_adjustedbills.aspx?stockBillID=<%= hfStockBillID.Value %>">校正生成的单据</a> <a href="chargeitem_stocktaking_print.aspx?rid=<%= hfStockBillID.Value %>">打印</a> <a href="chargeitem_stocktakingbill_editlist.aspx">盘点单列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
