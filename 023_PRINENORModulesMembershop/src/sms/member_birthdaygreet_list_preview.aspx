<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sms.member_birthdaygreet_list_preview"
    CodeBehind="member_birthdaygreet_list_preview.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>member_birthdaygreet_list_preview</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><td>会员ID</td><td>姓名</td><td>卡号</td><td>手机号</td><td>出生日期</td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("MemberID") %></td><td><%# Eval("Member_Name") %></td><td><%# Eval("CardNo") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("BirthDate", "{0:yyyy-MM-dd}") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <a href="member_birthday_greet.aspx">发送生日祝福</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
