<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_edit_uploadpic"
    CodeBehind="chargeitem_edit_uploadpic.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>上传图片</title>
</head>
<body>
    <form id="Form1" runat="server" enctype="multipart/form-data">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        图片文件 <input type="file" id="upFileObj" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="上传" OnClick="UpLoad" /> <a href="chargeitem_editlist.aspx">返回列表</a>
        <asp:Label ID="lblUploadInfo" runat="server" />
        <script type="text/javascript">
            // the upload's start script hands the saved picture's name back: into the edit page that opened this one
            function onUploaded(name) {
                var box = window.opener && window.opener.document.getElementById('txtItemImage');
                if (box) box.value = name;
                document.getElementById('lblUploadInfo').innerHTML = '上传成功：' + name + (box ? '（已填入编辑页的图片，请在编辑页保存）' : '');
            }
        </script>
    </form>
</body>
</html>
