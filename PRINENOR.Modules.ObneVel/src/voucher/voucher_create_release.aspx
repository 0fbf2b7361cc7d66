<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.voucher.voucher_create_release"
    CodeBehind="voucher_create_release.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>新建并发行代金券</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <br />代金券名称 <prn:TextBox ID="txtVoucherName" runat="server" />
        <br />面值 <prn:TextBox ID="txtFaceValue" runat="server" />
        <br />单笔最低消费金额 <prn:TextBox ID="txtLimitMinConsumeAmountPerBill" runat="server" />
        <br />发行数量 <prn:TextBox ID="txtReleaseQuantity" runat="server" />
        <br />有效期 <asp:RadioButtonList ID="rbnYxqOptions" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="长期有效" Selected="True" /><asp:ListItem Value="2" Text="指定有效期" /></asp:RadioButtonList>
        <br />有效期-起始日期 <prn:TextBox ID="txtTakeEffectDate" runat="server" />
        截止日期 <prn:TextBox ID="txtExpireDate" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <br /><input type="button" value="发行" onclick="return postAct('add')" />
        <a href="voucher_editlist.aspx">代金券列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
