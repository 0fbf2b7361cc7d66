<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.memberservice.serviceexpire_notify_list_preview"
    CodeBehind="serviceexpire_notify_list_preview.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>到期提醒</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>会员姓名</th><th>手机号</th><th>商品名称</th><th>商品金额</th><th>服务期-截止日期</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Name") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Charges") %></td><td><%# Eval("Service_EndDate") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="移除" onclick="return listAct('Remove')" />
        <a href="serviceexpire_notify_bycall.aspx">电话提醒</a> <a href="serviceexpire_notify_bysms.aspx">短信提醒</a> <a href="serviceexpire_notify_nav.aspx">到期提醒</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
