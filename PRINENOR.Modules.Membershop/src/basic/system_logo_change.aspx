<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.system_logo_change"
    CodeBehind="system_logo_change.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>更换Logo</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        文件 <input type="file" id="upFileObj" runat="server" />
        <asp:Button ID="Button1" runat="server" OnClick="UpLoad" Text="上传" />
        <asp:Label ID="lblUploadInfo" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
