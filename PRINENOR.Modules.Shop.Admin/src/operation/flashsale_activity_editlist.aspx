<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.operation.flashsale_activity_editlist"
    CodeBehind="flashsale_activity_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
        关键字：<asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"><tr><th></th><th>活动</th><th>抢购价</th><th>总量/已抢</th><th>有效期</th><th>状态</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Activity_ID") %>" /></td><td><a href="flash_activity_edit.aspx?activityID=<%# Eval("Activity_ID") %>"><%# Eval("Activity_ID") %> <%# Eval("Activity_Name") %></a></td><td><%# Eval("Price", "{0:F2}") %></td><td><%# Eval("Total_Quantity") %>/<%# Eval("Ordered_Quantity") %></td><td><%# Eval("Activity_Begin_Date") %> - <%# Eval("Activity_End_Date") %></td><td><%# PRINENOR.Modules.Shop.Core.Enums.Activity.Converter.ActivityStatusConverter.Convert_Value_ToText(Eval("Activity_Status").ToString(), true) %></td><td><a href="flashsale_activity_participants.aspx?activityID=<%# Eval("Activity_ID") %>">参与者</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater></div>
        <input type="button" value="启用" onclick="return listAct('Enable')" /> <input type="button" value="停用" onclick="return listAct('Disable')" /> <input type="button" value="删除" onclick="return listAct('Del')" />
        <a href="flash_activity_edit.aspx">新建抢购活动</a>
        <div id="divResult"></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <script type="text/javascript">
            // Act answers its actions in plain words (操作完毕！..., 删除成功！): shown, then the rows reloaded
            var listReloading = false;
            function receiveServerResult(r) {
                if (r.indexOf('ERROR|') == 0) { showResult(r.substring(6)); return; }
                var rows = r == '' || r.indexOf('<') >= 0;
                if (rows) document.getElementById('divMainData').innerHTML = r; else showResult(r);
                if (!rows && !listReloading) { listReloading = true; setTimeout(function () { ObvaLinPager_pageTo(listPage); }, 0); } else listReloading = false;
            }
        </script>
    </form>
</body>
</html>
