<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.charge_by_item"
    CodeBehind="charge_by_item.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>charge_by_item</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        打印小票 <asp:CheckBox ID="ckbPrintBill" runat="server" />
        发送通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" />
        <asp:HiddenField ID="hfDefaultPayTypeCodeForMember" runat="server" />
        <asp:HiddenField ID="hfDefaultPayTypeCodeForFreeCustomer" runat="server" />
        <asp:HiddenField ID="hfPointXSEqualMoney" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <asp:HiddenField ID="hfSystemApplyMode" runat="server" />
        <asp:HiddenField ID="hfChargeItemInputMode" runat="server" />
        <input type="button" value="保存" onclick="return postAct('add')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
