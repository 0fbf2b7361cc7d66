<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.merchant_edit_uploadpic"
    CodeBehind="merchant_edit_uploadpic.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>上传商户图片</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        文件 <input type="file" id="upFileObj" runat="server" />
        <asp:Button ID="Button1" runat="server" OnClick="UpLoad" Text="上传" />
        <asp:Label ID="lblUploadInfo" runat="server" />
                <script type="text/javascript">
            // The code-behind's call back after a saved upload: the file name goes to the opener's merchant_edit.aspx txtShopPhoto field.
            function onUploaded(fileName) {
                var opener = window.opener, box = opener && !opener.closed ? opener.document.getElementById('txtShopPhoto') : null;
                if (box) { box.value = fileName; window.close(); } else showResult('上传成功：' + fileName);
            }
        </script>

        <div id="divResult"></div>
    </form>
</body>
</html>
