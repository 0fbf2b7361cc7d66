<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.charge_by_simple"
    CodeBehind="charge_by_simple.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>charge_by_simple</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        散客 <asp:CheckBox ID="ckbIsFreeCustomer" runat="server" />
        商户 <prn:TextBox ID="txtMerchant" runat="server" />
        <asp:HiddenField ID="txtMerchant_hiddenValue" runat="server" />
        消费金额 <prn:TextBox ID="txtTotalAmount" runat="server" />
        <asp:HiddenField ID="hfStrategyCode" runat="server" />
        <asp:HiddenField ID="hfStrategyName" runat="server" />
        优惠金额 <prn:TextBox ID="txtDiscountAmount" runat="server" />
        实收金额 <prn:TextBox ID="txtChargeAmount" runat="server" />
        支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfPointXSEqualMoney" runat="server" />
        <asp:HiddenField ID="hfDefaultPayTypeCodeForMember" runat="server" />
        <asp:HiddenField ID="hfDefaultPayTypeCodeForFreeCustomer" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <asp:HiddenField ID="hfSystemApplyMode" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        发送通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        密码 <prn:TextBox ID="txtPassword" runat="server" />
        <input type="button" value="保存" onclick="return postAct('add')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
