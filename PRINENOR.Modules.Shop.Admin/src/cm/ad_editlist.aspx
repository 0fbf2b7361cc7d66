<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.cm.ad_editlist"
    CodeBehind="ad_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>广告管理</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <h3><%= zoneInfo.Zone_Name %></h3>
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"><tr><th>广告</th><th>链接</th><th>开始</th><th>结束</th><th>点击</th><th>排序</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Ad_Name") %></td><td><%# Eval("Ad_Link") %></td><td><%# Eval("Ad_BeginTime", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Ad_EndTime", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Hits") %></td><td><input type="hidden" name="txtItemID" value="<%# Eval("Ad_ID") %>" /><input type="text" name="txtOrderIndex" value="<%# Eval("Order_Index") %>" size="4" /></td><td><a href="javascript:doCallBack('Del|<%# Eval("Ad_ID") %>$|1')">删除</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <input type="button" value="保存排序" onclick="saveOrderIndex()" />
        <script type="text/javascript">
            function receiveServerResult(result) {
                if (result.indexOf('<table') >= 0) { document.getElementById('divMainData').innerHTML = result; }
                else { alert(result); setTimeout(function () { doCallBack('CompletePageTo||1'); }, 0); }
            }
            function saveOrderIndex() {
                var data = new FormData(document.getElementById('Form1'));
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + '?act=updateOrderIndex');
                xhr.onload = function () { alert(xhr.responseText); doCallBack('CompletePageTo||1'); };
                xhr.send(data);
            }
        </script>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
    </form>
</body>
</html>
