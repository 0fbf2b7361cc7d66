<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.pointcard.charge_by_free"
    CodeBehind="charge_by_free.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>计次卡办理</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        计次卡 <asp:DropDownList ID="ddlPointCards" runat="server" /><br />
        价格 <asp:Label ID="lblPointCardPrice" runat="server" /> <asp:Label ID="lblPointCardType" runat="server" /> <asp:Label ID="lblPointCardEnableRule" runat="server" /><br />
        支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" /><br />
        备注 <prn:TextBox ID="txtRemark" runat="server" /><br />
        <asp:CheckBox ID="ckbNotify" runat="server" Text="短信通知会员" /><br />
        <asp:HiddenField ID="hfMemberID" runat="server" />
        <input type="button" value="办理" onclick="return postAct('add', 'charge_by_free_suc.aspx')" />
        <a href="pointcard_charge_step1.aspx">上一步</a> <a href="charge_by_free_editlist.aspx">计次卡办理记录</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
