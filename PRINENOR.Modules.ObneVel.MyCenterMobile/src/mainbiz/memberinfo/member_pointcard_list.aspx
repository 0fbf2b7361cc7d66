<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.MyCenterMobile.mainbiz.memberinfo.member_pointcard_list"
    CodeBehind="member_pointcard_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>计次卡编号</th><th>计次卡类型</th><th>计次卡名称</th><th>可用次数</th><th>剩余次数</th><th>卡生效日期</th><th>卡过期日期</th><th>充次日期</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("PointCard_ID") %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.PointCardTypeConverter.Convert_Value_ToText(Eval("PointCard_Type").ToString()) %></td><td><%# Eval("PointCard_Name") %></td><td><%# Eval("PointCard_SrvCount") %></td><td><%# Eval("PointCard_RemainingCount") %></td><td><%# Eval("PointCard_Begin_Date") %></td><td><%# FormatExpireDate(Eval("PointCard_End_Date").ToString(), Eval("PointCard_Type").ToString()) %></td><td><%# Eval("Got_Date") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfRdCnt" runat="server" />
        <asp:HiddenField ID="hfPageSize" runat="server" />
        <asp:HiddenField ID="hfPageCnt" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
    </form>
    <div id="divList"></div>
    <script type="text/javascript">
        function v(id) { var e = document.getElementById(id); return e ? e.value : ''; }
        window.onload = function () {
            var x = new XMLHttpRequest();
            x.open('POST', '?act=PageTo');
            x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            x.onload = function () { document.getElementById('divList').innerHTML = x.responseText; };
            x.send('pageIndex=' + v('hfCurrPage') + '&rdCnt=' + v('hfRdCnt') + '&pageSize=' + v('hfPageSize')
                + '&sqlCondition=' + encodeURIComponent(v('hfSQLCondition')) + '&customArgs=' + encodeURIComponent(v('hfCustomArgs')));
        };
    </script>
</body>
</html>
