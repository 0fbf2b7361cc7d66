<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_stocktaking_fillresult"
    CodeBehind="chargeitem_stocktaking_fillresult.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>录入盘点结果</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><td>行</td><td>编码</td><td>名称</td><td>规格</td><td>单位</td><td>账存</td><td>实存</td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Container.ItemIndex + 1 %><input type="hidden" name="txtKeyID" value="<%# Eval("RID") %>" /><input type="hidden" name="txtRowNo" value="<%# Container.ItemIndex + 1 %>" /></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Item_Spec") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Account_Quantity") %></td><td><input type="text" name="txtRealQuantity" value="<%# Eval("Real_Quantity") %>" /></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfStockBillID" runat="server" />
        <input type="button" value="保存" onclick="return postAct('save')" />
        <input type="button" value="完成盘点" onclick="return postAct('finishfill', 'chargeitem_stocktaking_result.aspx?rid=<%= hfStockBillID.Value %>')" />
        <a href="chargeitem_stocktaking_step3.aspx?rid=<%= hfStockBillID.Value %>">返回</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
