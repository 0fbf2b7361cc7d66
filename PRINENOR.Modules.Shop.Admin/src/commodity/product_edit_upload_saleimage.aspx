<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.commodity.product_edit_upload_saleimage"
    CodeBehind="product_edit_upload_saleimage.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server" enctype="multipart/form-data">
        <input type="file" id="upFileObj" runat="server" />
        <asp:Button ID="btnUpload" runat="server" Text="上传" OnClick="UpLoad" />
        <asp:Label ID="lblUploadInfo" runat="server" />
        <span id="spanUploaded"></span>
        <script type="text/javascript">
            function onUploaded(fileName) {
                document.getElementById('spanUploaded').innerHTML = '已上传：' + fileName;
                if (window.parent && window.parent != window && window.parent.onSaleImageUploaded) window.parent.onSaleImageUploaded(fileName);
            }
        </script>
    </form>
</body>
</html>
