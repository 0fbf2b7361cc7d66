<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.commodity.producttype_edit"
    CodeBehind="producttype_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        类型名称：<prn:TextBox ID="txtTypeName" runat="server" /><br />关联品牌：
        <asp:Repeater ID="rpBrands" runat="server"><ItemTemplate><label><input type="checkbox" name="ckbBrands" value="<%# Eval("Brand_ID") %>" /><%# Eval("Brand_Name") %></label> </ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="savePage('')" /> <a href="producttype_editlist.aspx">返回列表</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            // add or update by whether the page holds a key (hfKey)
            function savePage(act) { var key = document.getElementById('hfKey'); return postAct(act || (key && key.value ? 'update' : 'add')); }
        </script>
    </form>
</body>
</html>
