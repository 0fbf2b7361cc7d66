<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.commodity.producttype_attribute_add"
    CodeBehind="producttype_attribute_add.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        属性名称：<prn:TextBox ID="txtAttributeName" runat="server" /><br />
        值类型：<asp:RadioButtonList ID="rblAttributeValueType" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal" /><br />
        属性值（以 | 分隔）：<prn:TextBox ID="txtValues" runat="server" /><br />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfProductTypeID" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="savePage('')" /> <a href="javascript:history.back()">返回</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            // add or update by whether the page holds a key (hfKey)
            function savePage(act) { var key = document.getElementById('hfKey'); return postAct(act || (key && key.value ? 'update' : 'add')); }
        </script>
    </form>
</body>
</html>
