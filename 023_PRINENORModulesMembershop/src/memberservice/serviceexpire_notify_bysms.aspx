<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.memberservice.serviceexpire_notify_bysms"
    CodeBehind="serviceexpire_notify_bysms.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:DropDownList ID="ddlServiceExpireDate" runat="server" />
        <prn:TextBox ID="txtServiceExpireBeginDate" runat="server" />
        <prn:TextBox ID="txtServiceExpireEndDate" runat="server" />
        <asp:DropDownList ID="ddlNotifyTimesOperator" runat="server" />
        <prn:TextBox ID="txtNotifyTimes" runat="server" />
        <prn:TextBox ID="txtContent" runat="server" />
        <asp:Label ID="lblContentLength" runat="server" />
        <asp:RadioButtonList ID="rbnSendOption" runat="server" />
        <prn:TextBox ID="txtPlanningSendDate" runat="server" />
        <asp:CheckBox ID="ckbSaveTemplate" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfSMSInterfaceID" runat="server" />
        <asp:HiddenField ID="hfSMSInterfaceName" runat="server" />
        <asp:HiddenField ID="hfSMSInterfaceNotifyPageURL" runat="server" />
        <asp:HiddenField ID="hfSMSInterfaceSendPageURL" runat="server" />
        <asp:HiddenField ID="hfSMSInterfaceSendType" runat="server" />
        <asp:HiddenField ID="hfTemplateKey" runat="server" />
        <asp:HiddenField ID="hfTemplateID" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    </form>
</body>
</html>
