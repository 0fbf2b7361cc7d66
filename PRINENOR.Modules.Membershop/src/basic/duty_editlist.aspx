<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.duty_editlist"
    CodeBehind="duty_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>职务管理</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>职务编码</th><th>职务名称</th><th>助记码</th><th>状态</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Duty_Code") %></td><td><%# Eval("Duty_Name") %></td><td><%# Eval("Input_Code") %></td><td><%# Eval("Status") %></td><td><a href="duty_edit.aspx?dutycode=<%# Eval("Duty_Code") %>">修改</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="删除" onclick="return listAct('Del')" />
        <input type="button" value="启用" onclick="return listAct('Enable')" />
        <input type="button" value="停用" onclick="return listAct('Disable')" />
        <a href="duty_edit.aspx">添加职务</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
