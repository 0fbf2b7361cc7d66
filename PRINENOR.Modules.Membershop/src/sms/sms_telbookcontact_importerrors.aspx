<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sms.sms_telbookcontact_importerrors"
    CodeBehind="sms_telbookcontact_importerrors.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>sms_telbookcontact_importerrors</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>姓名</th><th>手机号</th><th>导入失败原因</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# string.Join("</td><td>", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <div id="divResult"></div>
    </form>
</body>
</html>
