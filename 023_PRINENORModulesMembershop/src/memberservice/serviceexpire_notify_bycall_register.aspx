<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.memberservice.serviceexpire_notify_bycall_register"
    CodeBehind="serviceexpire_notify_bycall_register.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <prn:TextBox ID="txtOperator" runat="server" />
        <asp:HiddenField ID="txtOperator_hiddenValue" runat="server" />
        <asp:RadioButtonList ID="rblRenewIntention" runat="server" />
        <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <asp:Repeater ID="rpNotfyLogs" runat="server"><HeaderTemplate><table class="list"></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Notify_Date") %></td><td><%# Eval("Notify_Way") %></td><td><%# Eval("Customer_Intention") %></td><td><%# Eval("Remark") %></td><td><%# Eval("Operator_Name") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Label ID="Label1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
    </form>
</body>
</html>
