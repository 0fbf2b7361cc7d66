<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.consume.consume_charge_ks_step2"
    CodeBehind="charge-ks-step2.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>快速收银</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        消费金额 <prn:TextBox ID="txtTotalAmount" runat="server" /><br />
        实收金额 <prn:TextBox ID="txtChargeAmount" runat="server" /><br />
        优惠金额 <prn:TextBox ID="txtDiscountAmount" runat="server" /><br />
        服务人员 <asp:DropDownList ID="ddlWaiters" runat="server" /><br />
        支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" /><br />
        备注 <prn:TextBox ID="txtRemark" runat="server" /><br />
        商户 <select onchange="pickInto(this, 'txtMerchant')"><option value="">请选择</option><% foreach (System.Data.DataRow r in PRINENOR.BizComponents.SystemBasic.DataInterface.Merchant.GetDataList("Merchant_Status='1'", "Merchant_Code ASC").Rows) { %><option value="<%= r["Merchant_Code"] %>"><%= HttpUtility.HtmlEncode(r["Merchant_Name"]) %></option><% } %></select><input type="hidden" id="txtMerchant" name="txtMerchant" value="" /><input type="hidden" id="txtMerchant_hiddenValue" name="txtMerchant_hiddenValue" value="" /><br />
        <asp:CheckBox ID="ckbNotify" runat="server" Text="短信通知会员" /><br />
        <asp:HiddenField ID="hfMemberID" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <asp:HiddenField ID="hfCustomerType" runat="server" />
        会员密码 <prn:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        <input type="hidden" name="memberID" value="<%= HttpUtility.HtmlAttributeEncode(hfMemberID.Value) %>" />
        <input type="hidden" name="password" id="password" />
        <input type="button" value="验证密码" onclick="document.getElementById('password').value = document.getElementById('txtPassword').value; return postAct('verifyPassword')" /><br />
        <input type="button" value="收银" onclick="return postAct('charge', 'consume_charge_suc.aspx')" />
        <a href="consume_charge_step1.aspx">上一步</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
