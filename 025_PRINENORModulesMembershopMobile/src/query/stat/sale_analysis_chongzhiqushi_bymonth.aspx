<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.query.stat.sale_analysis_chongzhiqushi_bymonth"
    CodeBehind="sale_analysis_chongzhiqushi_bymonth.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Literal ID="ltStatDateRange" runat="server" />
        <asp:RadioButtonList ID="rblChargeType" runat="server" />
        <asp:Repeater ID="rpMain" runat="server"><ItemTemplate><tr><td><%# Eval("ChargeDate") %></td><td><%# Eval("TotalCharges") %></td></tr></ItemTemplate></asp:Repeater>
        <asp:Label ID="lblHidden" runat="server" />
        <prn:TextBox ID="txtBeginDate" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
    </form>
</body>
</html>
