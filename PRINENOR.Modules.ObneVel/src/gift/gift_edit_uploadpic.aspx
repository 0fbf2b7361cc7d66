<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.gift.gift_edit_uploadpic"
    CodeBehind="gift_edit_uploadpic.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>上传礼品图片</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server" enctype="multipart/form-data">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        <input type="file" id="upFileObj" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="上传" OnClick="UpLoad" />
        <asp:Label ID="lblUploadInfo" runat="server" />
        <script type="text/javascript">
            // The page's UpLoad calls this with the saved file's name: it goes into the gift's picture field of the page that opened this one.
            function onUploaded(fileName) {
                var box = window.opener && window.opener.document.getElementById('txtItemImage');
                if (box) box.value = fileName;
                document.getElementById('lblUploadInfo').innerHTML = '上传成功：' + fileName;
            }
        </script>
    </form>
</body>
</html>
