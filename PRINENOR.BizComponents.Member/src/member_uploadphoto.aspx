<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.member_uploadphoto"
    CodeBehind="member_uploadphoto.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>上传会员照片</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" Text="上传会员照片（gif、jpg、jpeg、bmp、png）" />
        <input type="file" id="upFileObj" runat="server" />
        <asp:Button ID="Button1" runat="server" OnClick="UpLoad" Text="上传" />
        <asp:Label ID="lblUploadInfo" runat="server" />
        <script type="text/javascript">
            function onUploaded(fileName) {
                document.getElementById('lblUploadInfo').innerHTML = '上传成功：' + fileName;
                if (window.opener && window.opener.setMemberPhoto) { window.opener.setMemberPhoto(fileName); }
            }
        </script>
    </form>
</body>
</html>
