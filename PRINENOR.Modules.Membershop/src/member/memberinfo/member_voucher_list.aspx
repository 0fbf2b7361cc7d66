<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.member.memberinfo.member_voucher_list"
    CodeBehind="member_voucher_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>member_voucher_list</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        使用状态 <asp:DropDownList ID="ddlUsingFlag" runat="server" OnSelectedIndexChanged="ddlUsingFlag_SelectedIndexChanged" AutoPostBack="true" />
        是否过期 <asp:DropDownList ID="ddlExpiredFlag" runat="server" OnSelectedIndexChanged="ddlExpiredFlag_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="" Text="全部" /><asp:ListItem Value="0" Text="未过期" /><asp:ListItem Value="1" Text="已经过期" /></asp:DropDownList>
        查询字段 <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="按优惠券号搜索" /><asp:ListItem Value="2" Text="按优惠券名称搜索" /><asp:ListItem Value="3" Text="按使用店铺搜索" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>券号</th><th>券名</th><th>面值</th><th>过期日期</th><th>使用状态</th></tr></HeaderTemplate><ItemTemplate><tr<%# SetRowStyle(Convert.ToDateTime(Eval("Voucher_Expire_Date"))) %>><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("VoucherNo") %></td><td><%# Eval("Voucher_Name") %></td><td><%# Eval("Face_Value") %></td><td><%# Eval("Voucher_Expire_Date") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(Eval("Using_Flag").ToString()) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
