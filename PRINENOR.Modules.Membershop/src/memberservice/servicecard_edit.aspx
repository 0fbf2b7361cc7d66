<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.memberservice.servicecard_edit"
    CodeBehind="servicecard_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>服务卡</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        名称 <prn:TextBox ID="txtName" runat="server" />
        卡号 <prn:TextBox ID="txtCardNo" runat="server" />
        手机号 <prn:TextBox ID="txtMobileNo" runat="server" />
        用户ID <prn:TextBox ID="txtUID" runat="server" />
        服务说明 <prn:TextBox ID="txtServiceDesc" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        续期意向 <asp:RadioButtonList ID="rblRenewIntention" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postActState('update')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
