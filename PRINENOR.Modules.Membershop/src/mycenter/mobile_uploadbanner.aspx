<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.mycenter.mycenter_mobile_uploadbanner"
    CodeBehind="mobile_uploadbanner.aspx.cs" %>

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
        横幅图片 <input type="file" id="upFileObj" runat="server" />
        <asp:Button ID="Button1" runat="server" OnClick="UpLoad" Text="上传" />
        <asp:Label ID="lblUploadInfo" runat="server" />
        <div id="divResult"></div>
        <script type="text/javascript">
            // The code-behind's call back after a saved upload: the file name goes to the opener's banner field (member_config.aspx).
            function onUploaded(type, fileName) {
                var opener = window.opener, box = null;
                if (opener && !opener.closed) box = opener.document.getElementById(type == 1 ? 'txtCustomBanner' : 'txtCustomBannerMobile');
                if (box) { box.value = fileName; window.close(); }
                else showResult('上传成功：' + fileName);
            }
        </script>
    </form>
</body>
</html>
