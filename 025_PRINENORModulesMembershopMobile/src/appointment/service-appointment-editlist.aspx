<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.appointment.service_appointment_editlist"
    CodeBehind="service-appointment-editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="myRepeater" runat="server"><ItemTemplate><tr><td><%# Eval("Member_Name") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Appointment_Date") %></td><td><%# Eval("Status") %></td><td><%# Eval("Shop_Name") %></td></tr></ItemTemplate></asp:Repeater>
        <prn:TextBox ID="txtKeywords" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
        <asp:HiddenField ID="hfPageCnt" runat="server" />
        <asp:HiddenField ID="hfPageSize" runat="server" />
        <asp:HiddenField ID="hfRdCnt" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:Literal ID="ltStatDateRange" runat="server" />
        <prn:TextBox ID="txtBeginDate" runat="server" />
    </form>
</body>
</html>
