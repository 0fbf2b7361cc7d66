<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.employee_importlog"
    CodeBehind="employee_importlog.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>员工导入记录</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>模板</th><th>导入结果</th><th>导入日志</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("模板") %></td><td><%# Eval("导入结果") %></td><td><%# Eval("导入日志") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <div id="divResult"></div>
    </form>
</body>
</html>
