<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.personal.addr_edit"
    CodeBehind="addr_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
    <script type="text/javascript" src="/scripts/utils/citys.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        收货人：<prn:TextBox ID="txtName" runat="server" /><br />
        手机号：<prn:TextBox ID="txtMobileNo" runat="server" /><br />
        所属地区：<select name="province1"><option value="">省份</option></select>
        <select name="city1"><option value="">城市</option></select>
        <select name="zone1"><option value="">区县</option></select><br />
        <script type="text/javascript">areaLists('<%= addrInfo == null ? "" : addrInfo.Province_Code + "|" + addrInfo.Province_Name %>', '<%= addrInfo == null ? "" : addrInfo.City_Code + "|" + addrInfo.City_Name %>', '<%= addrInfo == null ? "" : addrInfo.District_Code + "|" + addrInfo.District_Name %>');</script>
        详细地址：<prn:TextBox ID="txtAddress" runat="server" /><br />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct(keyAct())" />
        <div id="divResult"></div>
        <script type="text/javascript">
            function keyAct() { var k = document.getElementById('hfKey'); return k && k.value ? 'update' : 'add'; }
        </script>
    </form>
</body>
</html>
