<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.basic.shop_edit"
    CodeBehind="shop_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>门店</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        门店名称 <prn:TextBox ID="txtShopName" runat="server" />
        <br />电话 <prn:TextBox ID="txtShopPhone" runat="server" />
        <br />地址 <prn:TextBox ID="txtShopAddress" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <br /><input type="button" value="保存" onclick="return postAct('<%= string.IsNullOrEmpty(Request.QueryString["shopcode"]) ? "add" : "update" %>')" />
        <a href="shop_editlist.aspx">门店列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
