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
        图片：<input type="file" id="fileImage" accept="image/*" /> <input type="button" value="上传" onclick="uploadImage()" />
        <div id="divFiles"></div>
        <script type="text/javascript">
            // each picture goes to the upload handler first (its answer names the file); 保存 adds them (hfUploadedFiles, | between)
            function uploadImage() {
                var file = document.getElementById('fileImage').files[0];
                if (!file) { showResult('请指定要上传的图片！'); return; }
                var data = new FormData();
                data.append('name', file.name);
                data.append('file', file);
                var xhr = new XMLHttpRequest();
                xhr.open('POST', 'image_upload/upload.ashx', true);
                xhr.onload = function () {
                    var r;
                    try { r = JSON.parse(xhr.responseText); } catch (e) { showResult(xhr.responseText); return; }
                    var hf = document.getElementById('hfUploadedFiles');
                    hf.value = hf.value ? hf.value + '|' + r.fileName : r.fileName;
                    document.getElementById('divFiles').innerHTML += '<div>' + file.name + ' 已上传：' + r.fileName + '</div>';
                };
                xhr.send(data);
            }
        </script>
        <input type="hidden" id="hfUploadedFiles" name="hfUploadedFiles" />
        <input type="button" value="保存" onclick="return postAct('<%= "add" %>', 'product_image_editlist.aspx?productID=' + document.getElementById('hfKey').value)" />
        <div id="divResult"></div>
    </form>
</body>
</html>
