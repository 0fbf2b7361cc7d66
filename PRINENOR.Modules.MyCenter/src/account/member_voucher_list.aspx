<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.account.member_voucher_list"
    CodeBehind="member_voucher_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table><tr><th>代金券编号</th><th>代金券名称</th><th>代金券面值</th><th>限最低消费金额</th><th>有效期-起始日期</th><th>有效期-过期日期</th><th>受赠日期</th><th>受赠门店</th><th>使用标志</th><th>使用时间</th><th>使用门店</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("VoucherNo") %></td><td><%# Eval("Voucher_Name") %></td><td><%# Eval("Face_Value", "{0:F2}") %></td><td><%# Eval("Limit_MinConsumeAmount_PerBill", "{0:F2}") %></td><td><%# Eval("Voucher_TakeEffect_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Voucher_Expire_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Distribute_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("BelongTo_Shop_Name") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(Eval("Using_Flag").ToString()) %></td><td><%# PRINENOR.Utils.DateHelper.GetDateStringFormatNullDate(Eval("Used_Date", "{0:yyyy-MM-dd HH:mm}")) %></td><td><%# Eval("Used_Shop_Name") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divResult"></div>
    </form>
</body>
</html>
