<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.voucher.voucher_instances"
    CodeBehind="voucher_instances.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>代金券券号</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" /> <a href="voucher_editlist.aspx">代金券列表</a><br />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlAllocateFlag" runat="server" OnSelectedIndexChanged="ddlAllocateFlag_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="" Text="分配" /><asp:ListItem Value="0" Text="未分配" /><asp:ListItem Value="1" Text="已分配" /></asp:DropDownList>
        <asp:DropDownList ID="ddlDistributeFlag" runat="server" OnSelectedIndexChanged="ddlDistributeFlag_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="" Text="发放" /><asp:ListItem Value="0" Text="未发放" /><asp:ListItem Value="1" Text="已发放" /></asp:DropDownList>
        <asp:DropDownList ID="ddlUsingFlag" runat="server" OnSelectedIndexChanged="ddlUsingFlag_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlExpiredFlag" runat="server" OnSelectedIndexChanged="ddlExpiredFlag_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="" Text="过期" /><asp:ListItem Value="0" Text="未过期" /><asp:ListItem Value="1" Text="已过期" /></asp:DropDownList>
        <asp:DropDownList ID="ddlCustomerType" runat="server" OnSelectedIndexChanged="ddlCustomerType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="券号" /><asp:ListItem Value="2" Text="所属门店" /><asp:ListItem Value="3" Text="使用门店" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>券号</th><th>有效期起</th><th>有效期止</th><th>所属门店</th><th>发放人</th><th>顾客类型</th><th>会员ID</th><th>使用</th><th>使用时间</th><th>使用门店</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("VoucherNo")) %></td><td><%# Eval("Voucher_TakeEffect_Date", "{0:yyyy-MM-dd}") %></td><td><%# Eval("Voucher_Expire_Date", "{0:yyyy-MM-dd}") %></td><td><%# HttpUtility.HtmlEncode(Eval("BelongTo_Shop_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Distribute_Operator_Name")) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(Eval("Customer_Type").ToString()) %></td><td><%# HttpUtility.HtmlEncode(Eval("MemberID")) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(Eval("Using_Flag").ToString()) %></td><td><%# Eval("Used_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# HttpUtility.HtmlEncode(Eval("Used_Shop_Name")) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
