<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.FX.Web.admin.tools.qrcode_creator"
    CodeBehind="qrcode.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>二维码生成</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        二维码内容 <asp:TextBox ID="TextBox1" runat="server" />
        <asp:Button ID="Button1" runat="server" OnClick="Button1_Click" Text="生成二维码" />
        <asp:Image ID="Image1" runat="server" />
    </form>
</body>
</html>
