<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.commodity.producttype_spec_add"
    CodeBehind="producttype_spec_add.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        规格名称：<asp:TextBox ID="txtAttributeName" runat="server" /><br />
        值类型：<asp:RadioButtonList ID="rblAttributeValueType" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal" /><br />
        规格值（以 | 分隔）：<asp:TextBox ID="txtValues" runat="server" /><br />
        <asp:HiddenField ID="hfProductTypeID" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <input type="button" value="保存" onclick="savePage('')" /> <a href="javascript:history.back()">返回</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            // add or update by whether the page holds a key (hfKey)
            function savePage(act) { var key = document.getElementById('hfKey'); return postAct(act || (key && key.value ? 'update' : 'add')); }
        </script>
    </form>
</body>
</html>
