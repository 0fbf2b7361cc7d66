<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.commodity.product_edit_uploadimage"
    CodeBehind="product_edit_uploadimage.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <input type="hidden" id="hfUploadedFiles" name="hfUploadedFiles" />
        <input type="button" value="保存" onclick="save('<%= "add" %>')" />
        <script type="text/javascript">
            function save(act) {
                var x = new XMLHttpRequest();
                x.open('POST', location.pathname + location.search + (location.search ? '&' : '?') + 'act=' + act);
                x.onload = function () { alert(x.responseText == 'ok' ? '保存成功！' : x.responseText); };
                x.send(new FormData(document.getElementById('Form1')));
            }
        </script>
    </form>
</body>
</html>
