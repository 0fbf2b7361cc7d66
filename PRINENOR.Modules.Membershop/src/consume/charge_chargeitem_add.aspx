<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.charge_chargeitem_add"
    CodeBehind="charge_chargeitem_add.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>charge_chargeitem_add</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        项目名称 <prn:TextBox ID="txtItemName" runat="server" />
        单位 <prn:TextBox ID="txtUnit" runat="server" />
        价格 <prn:TextBox ID="txtPrice" runat="server" />
        数量 <prn:TextBox ID="txtQuantity" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        选择 <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
