<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.basic.mycenter_mobile_uploadbanner"
    CodeBehind="mycenter_mobile_uploadbanner.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>上传横幅</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        选择图片 <input type="file" id="upFileObj" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="上传" OnClick="UpLoad" />
        <asp:Label ID="lblUploadInfo" runat="server" />
        <script type="text/javascript">
            function onUploaded(fileName) {
                document.getElementById('lblUploadInfo').innerHTML = '上传成功：' + fileName;
                var box = window.opener && window.opener.document.getElementById('txtCustomBanner');
                if (box) box.value = fileName;
            }
        </script>
    </form>
</body>
</html>
