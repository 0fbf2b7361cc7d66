<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.basic.memberlevel_edit"
    CodeBehind="memberlevel_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员级别</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        级别代码 <prn:TextBox ID="txtLevelCode" runat="server" />
        级别名称 <prn:TextBox ID="txtLevelName" runat="server" />
        默认级别 <asp:CheckBox ID="ckbIsDefault" runat="server" />
        级别值 <prn:TextBox ID="txtLevelValue" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('<%= string.IsNullOrEmpty(Request.QueryString["levelCode"]) ? "add" : "update" %>')" />
        <a href="memberlevel_editlist.aspx">返回列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
