<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.basic.employee_edit"
    CodeBehind="employee_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>员工</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        所属门店 <asp:DropDownList ID="ddlShops" runat="server" />
        <br />员工姓名 <prn:TextBox ID="txtEmployeeName" runat="server" />
        <br />输入码 <prn:TextBox ID="txtInputCode" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <br /><input type="button" value="保存" onclick="return postAct('<%= string.IsNullOrEmpty(Request.QueryString["employeecode"]) ? "add" : "update" %>')" />
        <a href="employee_editlist.aspx">员工列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
