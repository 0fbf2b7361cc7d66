<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.payment_interface_editlist"
    CodeBehind="payment_interface_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>支付接口</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>接口编号</th><th>接口名称</th><th>支付平台</th><th>状态</th><th>说明</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Interface_ID") %>" /></td><td><%# Eval("Interface_ID") %></td><td><%# Eval("Interface_Name") %></td><td><%# Eval("Factory_Code") %></td><td><%# Eval("Interface_Status") %></td><td><%# Eval("Interface_Desc") %></td><td><%# Convert.ToString(Eval("Interface_ConfigPage_URL")) == "" ? "" : "<a href=\"" + Eval("Interface_ConfigPage_URL") + "\">配置</a>" %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <input type="button" value="删除" onclick="return listAct('Del')" />
        <input type="button" value="启用" onclick="return listAct('Enable')" />
        <input type="button" value="停用" onclick="return listAct('Disable')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
