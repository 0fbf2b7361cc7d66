<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.charge_by_point"
    CodeBehind="charge_by_point.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>charge_by_point</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        项目名称 <prn:TextBox ID="txtItemName" runat="server" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <asp:HiddenField ID="txtItemName_CustomParms" runat="server" />
        服务人员 <prn:TextBox ID="txtWaiter" runat="server" />
        <asp:HiddenField ID="txtWaiter_hiddenValue" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        选择 <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        发送通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        密码 <prn:TextBox ID="txtPassword" runat="server" />
        <input type="button" value="保存" onclick="return postAct('add')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
