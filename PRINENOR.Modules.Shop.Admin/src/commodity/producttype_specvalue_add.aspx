<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.commodity.producttype_specvalue_add"
    CodeBehind="producttype_specvalue_add.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        规格值：<input type="text" name="txtValueText" />
        <asp:HiddenField ID="hfAttributeID" runat="server" />
        <input type="button" value="保存" onclick="return postAct('add')" /> <a href="producttype_specvalue_editlist.aspx?attributeID=<%= Request.QueryString["attributeID"] %>">返回规格值列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
