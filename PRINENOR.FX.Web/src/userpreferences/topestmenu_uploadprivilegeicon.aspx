<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.FX.Web.userpreferences.topestmenu_uploadprivilegeicon"
    CodeBehind="topestmenu_uploadprivilegeicon.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>上传菜单图标</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" Text="上传菜单图标（70×70px）" /> <%= HttpUtility.HtmlEncode(menuName) %>
        <input type="file" id="upFileObj" runat="server" />
        <asp:Button ID="Button1" runat="server" OnClick="UpLoad" Text="上传" />
        <asp:Label ID="lblUploadInfo" runat="server" />
        <script type="text/javascript">
            function onUploaded(fileName) {
                document.getElementById('lblUploadInfo').innerHTML = '上传成功：' + fileName;
                if (window.opener) { window.opener.location.reload(); }
            }
        </script>
    </form>
</body>
</html>
