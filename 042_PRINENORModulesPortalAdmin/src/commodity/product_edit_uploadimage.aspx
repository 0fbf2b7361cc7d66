<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.commodity.product_edit_uploadimage"
    CodeBehind="product_edit_uploadimage.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <a href="product_edit_upload_image.aspx" target="_blank" rel="opener">选择并上传图片</a>
        <div id="divFiles"></div>
        <input type="hidden" id="hfUploadedFiles" name="hfUploadedFiles" />
        <input type="button" value="保存" onclick="return postAct('<%= "add" %>', 'product_image_editlist.aspx?productID=' + document.getElementById('hfKey').value)" />
        <div id="divResult"></div>
    </form>
</body>
</html>
