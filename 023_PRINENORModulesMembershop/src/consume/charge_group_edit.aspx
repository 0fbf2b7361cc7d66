<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.charge_group_edit"
    CodeBehind="charge_group_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>charge_group_edit</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        组套名称 <prn:TextBox ID="txtGroupName" runat="server" />
        项目名称 <prn:TextBox ID="txtItemName" runat="server" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <asp:HiddenField ID="txtItemName_CustomParms" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <input type="button" id="btnUpdate" runat="server" />
        <asp:Label ID="lblNote" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        选择 <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        规格 <asp:DropDownList ID="ddlSpecs" runat="server" />
        数量 <prn:TextBox ID="txtQuantity2" runat="server" />
        <input type="button" value="保存" onclick="return postAct(document.getElementById('hfKey').value ? 'update' : 'add')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
