<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.sale.payment_editlist"
    CodeBehind="payment_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <a href="payment_edit.aspx">添加支付方式</a>
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"><tr><th>支付方式</th><th>交易类型</th><th>排序</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><a href="payment_edit.aspx?paytypeCode=<%# Eval("PayType_Code") %>"><%# Eval("PayType_Name") %></a></td><td><%# PRINENOR.Modules.Shop.Core.Enums.Order.Converter.TransactionTypeConverter.Convert_Value_ToText(Eval("Transaction_Type").ToString(), true) %></td><td><input type="hidden" name="txtPayTypeCode" value="<%# Eval("PayType_Code") %>" /><input type="text" name="txtOrderIndex" size="4" value="<%# Eval("Order_Index") %>" /></td><td><a href="javascript:doCallBack('Del|<%# Eval("PayType_Code") %>$|1')">删除</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <input type="button" value="保存排序" onclick="saveOrderIndex()" />
        <script type="text/javascript">
            function receiveServerResult(result) {
                if (result.indexOf('<table') >= 0) { document.getElementById('divMainData').innerHTML = result; }
                else { alert(result); setTimeout(function () { doCallBack('CompletePageTo||1'); }, 0); }
            }
            function saveOrderIndex() {
                var codes = document.getElementsByName('txtPayTypeCode'), indexes = document.getElementsByName('txtOrderIndex'), a = [], b = [];
                for (var i = 0; i < codes.length; i++) { a.push(codes[i].value); b.push(indexes[i].value); }
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + '?act=updateOrderIndex', false);
                xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                xhr.send('txtPayTypeCode=' + encodeURIComponent(a.join(',')) + '&txtOrderIndex=' + encodeURIComponent(b.join(',')));
                alert(xhr.responseText == 'ok' ? '保存成功' : xhr.responseText);
                doCallBack('CompletePageTo||1');
            }
        </script>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
    </form>
</body>
</html>
