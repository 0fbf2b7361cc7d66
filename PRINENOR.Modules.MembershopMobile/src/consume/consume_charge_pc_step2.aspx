<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.consume.consume_charge_pc_step2"
    CodeBehind="consume_charge_pc_step2.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>计次卡消费</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        计次卡 <asp:DropDownList ID="ddlPointCards" runat="server" /><br />
        消费次数 <prn:TextBox ID="txtConsumeQuantity" runat="server" Text="1" /><br />
        服务人员 <asp:DropDownList ID="ddlWaiters" runat="server" /><br />
        备注 <prn:TextBox ID="txtRemark" runat="server" /><br />
        <asp:CheckBox ID="ckbNotify" runat="server" Text="短信通知会员" /><br />
        <asp:HiddenField ID="hfMemberID" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        会员密码 <prn:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        <input type="hidden" name="memberID" value="<%= HttpUtility.HtmlAttributeEncode(hfMemberID.Value) %>" />
        <input type="hidden" name="password" id="password" />
        <input type="button" value="验证密码" onclick="document.getElementById('password').value = document.getElementById('txtPassword').value; return postAct('verifyPassword')" /><br />
        <input type="button" value="消费" onclick="return postAct('charge', 'consume_charge_suc.aspx')" />
        <a href="consume_charge_step1.aspx">上一步</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
