<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.basic.system_config"
    CodeBehind="system_config.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <prn:TextBox ID="txtShopName" runat="server" />
        <prn:TextBox ID="txtShopPhone" runat="server" />
        <prn:TextBox ID="txtShopSEOTitle" runat="server" />
        <prn:TextBox ID="txtShopSEOKeywords" runat="server" />
        <prn:TextBox ID="txtShopSEODescription" runat="server" />
        <prn:TextBox ID="txtShopICPNo" runat="server" />
        <prn:TextBox ID="txtShopCopyright" runat="server" />
        <prn:TextBox ID="txtShopStatScripts" runat="server" />
        <prn:TextBox ID="txtShopCustomInfo" runat="server" />
        <prn:TextBox ID="txtSystemAuthCode" runat="server" />
        <prn:TextBox ID="txtCustomerServiceHotline" runat="server" />
        <prn:TextBox ID="txtCustomerServiceWorkingHours" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="savePage('save')" />
        <script type="text/javascript">
            // add or update by whether the page holds a key (hfKey)
            function savePage(act) { var key = document.getElementById('hfKey'); return postAct(act || (key && key.value ? 'update' : 'add')); }
        </script>
    </form>
</body>
</html>
