<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.mycenter.memberinfo.member_voucher_list"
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
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlUsingFlag" runat="server" OnSelectedIndexChanged="ddlUsingFlag_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlExpiredFlag" runat="server" OnSelectedIndexChanged="ddlExpiredFlag_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="" Text="过期" /><asp:ListItem Value="0" Text="未过期" /><asp:ListItem Value="1" Text="已过期" /></asp:DropDownList>
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="代金券号" /><asp:ListItem Value="2" Text="代金券名称" /><asp:ListItem Value="3" Text="使用门店" /></asp:DropDownList>
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>使用标志</th><th>代金券编号</th><th>代金券名称</th><th>代金券面值</th><th>有效期-起始日期</th><th>有效期-过期日期</th><th>使用时间</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# PRINENOR.Modules.ObneVel.Core.Enums.VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(Eval("Using_Flag").ToString()) %></td><td><%# Eval("VoucherNo") %></td><td><%# Eval("Voucher_Name") %></td><td><%# Eval("Face_Value") %></td><td><%# Eval("Voucher_TakeEffect_Date") %></td><td><%# Eval("Voucher_Expire_Date") %></td><td><%# Eval("Used_Date") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
