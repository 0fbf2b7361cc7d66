<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebuploaderSample1.image_upload.fieupload"
    CodeBehind="fieupload.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
