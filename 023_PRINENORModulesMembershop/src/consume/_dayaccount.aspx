<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume._dayaccount"
    CodeBehind="_dayaccount.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>_dayaccount</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblLastDayAccountInfo" runat="server" />
        <span id="span_czzstotal" runat="server"></span>
        <span id="span_xfyhtotal" runat="server"></span>
        <input type="button" value="保存" onclick="return postAct('add')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
