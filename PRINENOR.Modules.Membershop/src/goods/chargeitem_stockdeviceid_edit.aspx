<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_stockdeviceID_edit"
    CodeBehind="chargeitem_stockdeviceid_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>设备ID</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        设备ID <prn:TextBox ID="txtDeviceID" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfStockID" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('<%= editMode == 0 ? "add" : "update" %>')" /> <a href="chargeitem_stockdeviceID_editlist.aspx?stockid=<%= Request.QueryString["stockid"] %>">设备ID列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
