<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.pointcard_chargebook_editlist"
    CodeBehind="pc_charge_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlSearchField" runat="server" />
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server" />
        <prn:TextBox ID="txtBeginDate" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:DropDownList ID="ddlDayAccountFlag" runat="server" />
        <prn:TextBox ID="txtDayAccountID" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" />
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Charge_ID") %>" /></td><td><%# Eval("BizNo") %></td><td><%# Eval("Operate_Date") %></td><td><%# Eval("Name") %></td><td><%# Eval("CardNo") %></td><td><%# Eval("PointCard_Name") %></td><td><%# Eval("PointCard_ConsumeQuantity") %></td><td><%# Eval("Operator_Name") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:DropDownList ID="ddlCXReason" runat="server" />
        <asp:CheckBox ID="ckbNotify" runat="server" />
    </form>
</body>
</html>
