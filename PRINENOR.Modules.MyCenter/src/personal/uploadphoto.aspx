<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.personal.uploadphoto"
    CodeBehind="uploadphoto.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>上传照片</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        <input type="file" id="upFileObj" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="上传照片" OnClick="UpLoad" />
        <asp:Label ID="lblUploadInfo" runat="server" />
    </form>
</body>
</html>
