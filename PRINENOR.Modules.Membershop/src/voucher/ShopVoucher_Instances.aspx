<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.voucher.shopvoucher_instances"
    CodeBehind="ShopVoucher_Instances.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>本店代金券券号</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlDistributeFlag" runat="server" OnSelectedIndexChanged="ddlDistributeFlag_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="" Text="分发标志" /><asp:ListItem Value="0" Text="未分发" /><asp:ListItem Value="1" Text="已分发" /></asp:DropDownList>
        <asp:DropDownList ID="ddlUsingFlag" runat="server" OnSelectedIndexChanged="ddlUsingFlag_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlExpiredFlag" runat="server" OnSelectedIndexChanged="ddlExpiredFlag_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="" Text="过期标志" /><asp:ListItem Value="0" Text="未过期" /><asp:ListItem Value="1" Text="已过期" /></asp:DropDownList>
        <asp:DropDownList ID="ddlCustomerType" runat="server" OnSelectedIndexChanged="ddlCustomerType_SelectedIndexChanged" AutoPostBack="true" />
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server" ><asp:ListItem Value="1" Text="券号" /><asp:ListItem Value="2" Text="使用门店" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>代金券编号</th><th>有效期-起始时间</th><th>有效期-截止时间</th><th>顾客类型</th><th>会员ID</th><th>使用标志</th><th>使用时间</th><th>使用门店</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("VoucherNo") %>" /></td><td><%# Eval("VoucherNo") %></td><td><%# Eval("Voucher_TakeEffect_Date") %></td><td><%# Eval("Voucher_Expire_Date") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(Eval("Customer_Type").ToString()) %></td><td><%# Eval("MemberID") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(Eval("Using_Flag").ToString()) %></td><td><%# Eval("Used_Date") %></td><td><%# Eval("Used_Shop_Name") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
