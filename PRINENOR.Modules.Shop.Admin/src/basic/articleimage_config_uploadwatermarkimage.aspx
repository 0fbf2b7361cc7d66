<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.basic.articleimage_config_uploadwatermarkimage"
    CodeBehind="articleimage_config_uploadwatermarkimage.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server" enctype="multipart/form-data">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        <input type="file" id="upFileObj" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="上传" OnClick="UpLoad" />
        <asp:Label ID="lblUploadInfo" runat="server" />
        <div id="uploaded"></div>
        <script type="text/javascript">
            // the uploaded picture's name goes into the settings page that opened this one (txtArticleImageWatermarkSrcImage)
            function onUploaded(fileName) {
                document.getElementById('uploaded').innerHTML = '已上传：' + fileName;
                var box = window.opener && window.opener.document.getElementById('txtArticleImageWatermarkSrcImage');
                if (box) box.value = fileName;
            }
        </script>
    </form>
</body>
</html>
