<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.sms_interface_config"
    CodeBehind="sms_interface_config.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>短信接口</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        接口 <asp:DropDownList ID="ddlInterfaces" runat="server" />
        <input type="button" value="保存" onclick="return postAct('save')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
