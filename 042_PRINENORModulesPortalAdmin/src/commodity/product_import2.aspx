<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.commodity.product_import2"
    CodeBehind="product_import2.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:FileUpload ID="fuFile" runat="server" />
        <table><tr id="tr_note" runat="server"><td></td></tr></table>
        <asp:Label ID="lblNote" runat="server" />
        <asp:Button ID="btnCheckData" runat="server" OnClick="btnCheckData_Click" />
        <asp:Button ID="btnSubmit" runat="server" OnClick="btnSubmit_Click" />
    </form>
</body>
</html>
