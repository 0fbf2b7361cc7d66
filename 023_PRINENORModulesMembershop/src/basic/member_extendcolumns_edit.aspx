<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.member_extendcolumns_edit"
    CodeBehind="member_extendcolumns_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:DropDownList ID="ddlEntity" runat="server" />
        <prn:TextBox ID="txtColTitle" runat="server" />
        <prn:TextBox ID="txtColName" runat="server" />
        <prn:TextBox ID="txtColDesc" runat="server" />
        <asp:DropDownList ID="ddlColDataType" runat="server" />
        <prn:TextBox ID="txtColMaxCharacters" runat="server" />
        <prn:TextBox ID="txtColDefaultValue" runat="server" />
        <prn:TextBox ID="txtOptions" runat="server" />
        <prn:TextBox ID="txtColDataSourceSQL" runat="server" />
        <asp:DropDownList ID="ddlColCanBeNull" runat="server" />
        <asp:DropDownList ID="ddlColShowInList" runat="server" />
        <prn:TextBox ID="txtColWidth" runat="server" />
        <asp:DropDownList ID="ddlColDataTextAlign" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    </form>
</body>
</html>
