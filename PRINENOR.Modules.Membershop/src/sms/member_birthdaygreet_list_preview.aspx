<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sms.member_birthdaygreet_list_preview"
    CodeBehind="member_birthdaygreet_list_preview.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>生日会员</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        生日 <input type="text" id="txtBirthDate" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["birthdate"] ?? "") %>" /> <input type="button" value="查看" onclick="location.search = '?birthdate=' + encodeURIComponent(document.getElementById('txtBirthDate').value); return false;" />
        <a href="member_birthday_greet.aspx?birthdate=<%= HttpUtility.UrlEncode(Request.QueryString["birthdate"] ?? "") %>">给这些会员发生日祝福</a>
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><td>会员ID</td><td>姓名</td><td>卡号</td><td>手机号</td><td>出生日期</td><td>级别</td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("MemberID") %></td><td><%# Eval("Member_Name") %></td><td><%# Eval("CardNo") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("BirthDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("Level_Name") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
    </form>
</body>
</html>
