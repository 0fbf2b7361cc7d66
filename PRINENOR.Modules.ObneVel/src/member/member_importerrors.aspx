<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.member.member_importerrors"
    CodeBehind="member_importerrors.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>会员导入错误</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>会员姓名</th><th>会员卡号</th><th>手机号</th><th>身份证号</th><th>导入失败原因</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("会员姓名")) %></td><td><%# HttpUtility.HtmlEncode(Eval("会员卡号")) %></td><td><%# HttpUtility.HtmlEncode(Eval("手机号")) %></td><td><%# HttpUtility.HtmlEncode(Eval("身份证号")) %></td><td><%# HttpUtility.HtmlEncode(Eval("导入失败原因")) %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <div id="divResult"></div>
    </form>
</body>
</html>
