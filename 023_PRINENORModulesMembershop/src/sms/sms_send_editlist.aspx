<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sms.sms_send_editlist"
    CodeBehind="sms_send_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:DropDownList ID="ddlSearchField" runat="server" />
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlSMSSendReason" runat="server" OnSelectedIndexChanged="ddlSMSSendReason_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlDateRule" runat="server" />
        <prn:TextBox ID="txtBeginDate" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Operate_Date") %></td><td><%# Eval("Send_Reason") %></td><td><%# Eval("SMS_Content") %></td><td><%# Eval("Send_Count") %></td><td><%# Eval("SMS_Interface_Name") %></td><td><%# Eval("Operator_Name") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
    </form>
</body>
</html>
