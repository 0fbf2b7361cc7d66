<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.voucher.voucher_instances"
    CodeBehind="voucher_instances.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>代金券券号</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        分配 <asp:DropDownList ID="ddlAllocateFlag" runat="server" OnSelectedIndexChanged="ddlAllocateFlag_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="" Text="分配标志" /><asp:ListItem Value="0" Text="未分配" /><asp:ListItem Value="1" Text="已分配" /></asp:DropDownList>
        赠送 <asp:DropDownList ID="ddlDistributeFlag" runat="server" OnSelectedIndexChanged="ddlDistributeFlag_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="" Text="赠送标志" /><asp:ListItem Value="0" Text="未赠送" /><asp:ListItem Value="1" Text="已赠送" /></asp:DropDownList>
        使用 <asp:DropDownList ID="ddlUsingFlag" runat="server" OnSelectedIndexChanged="ddlUsingFlag_SelectedIndexChanged" AutoPostBack="true" />
        过期 <asp:DropDownList ID="ddlExpiredFlag" runat="server" OnSelectedIndexChanged="ddlExpiredFlag_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="" Text="过期标志" /><asp:ListItem Value="0" Text="未过期" /><asp:ListItem Value="1" Text="已过期" /></asp:DropDownList>
        顾客类型 <asp:DropDownList ID="ddlCustomerType" runat="server" OnSelectedIndexChanged="ddlCustomerType_SelectedIndexChanged" AutoPostBack="true" />
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server" ><asp:ListItem Value="1" Text="券号" /><asp:ListItem Value="2" Text="所属门店" /><asp:ListItem Value="3" Text="使用门店" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>代金券编号</th><th>代金券代码</th><th>所属门店</th><th>有效期-起始时间</th><th>有效期-截止时间</th><th>会员ID</th><th>使用标志</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("VoucherNo") %>" /></td><td><%# Eval("VoucherNo") %></td><td><%# Eval("Voucher_Code") %></td><td><%# Eval("BelongTo_Shop_Name") %></td><td><%# Eval("Voucher_TakeEffect_Date") %></td><td><%# Eval("Voucher_Expire_Date") %></td><td><%# Eval("MemberID") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(Eval("Using_Flag").ToString()) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <a href="voucher_editlist.aspx">代金券列表</a> <a href="voucher_release.aspx?vouchercode=<%= Request.QueryString["vouchercode"] %>">增发</a> <a href="voucher_allocate.aspx?vouchercode=<%= Request.QueryString["vouchercode"] %>">分配到门店</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
