<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.payment_factory_editlist"
    CodeBehind="payment_factory_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>支付平台</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>平台编码</th><th>平台名称</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Factory_Code") %>" /></td><td><%# Eval("Factory_Code") %></td><td><%# Eval("Factory_Name") %></td><td><a href="payment_interface_editlist.aspx?factoryCode=<%# Eval("Factory_Code") %>">支付接口</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <div id="divResult"></div>
    </form>
</body>
</html>
