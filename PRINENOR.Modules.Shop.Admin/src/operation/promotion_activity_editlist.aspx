<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.operation.promotion_activity_editlist"
    CodeBehind="promotion_activity_editlist.aspx.cs" %>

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
        <asp:DropDownList ID="ddlActivityType" runat="server" OnSelectedIndexChanged="ddlActivityType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
        关键字：<asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"><tr><th></th><th>活动名称</th><th>类型</th><th>有效期</th><th>状态</th><th>开启/关闭</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Activity_ID") %>" /></td><td><a href="promotion_activity_edit_<%# Eval("Activity_Type") %>.aspx?activityID=<%# Eval("Activity_ID") %>"><%# Eval("Activity_Name") %></a></td><td><%# PRINENOR.Modules.Shop.Core.Enums.Activity.Converter.ActivityTypeConverter.Convert_Value_ToText(Eval("Activity_Type").ToString()) %></td><td><%# Eval("Activity_Begin_Date") %> - <%# Eval("Activity_End_Date") %><%# ShowExpiredNote((DateTime)Eval("Activity_End_Date")) %></td><td><%# PRINENOR.Modules.Shop.Core.Enums.Activity.Converter.ActivityStatusConverter.Convert_Value_ToText(Eval("Activity_Status").ToString(), true) %></td><td><%# ShowEnableActBtn(Eval("Activity_Type").ToString(), Eval("Activity_ID").ToString(), Eval("Activity_Status").ToString()) %><%# ShowDisableActBtn(Eval("Activity_Type").ToString(), Eval("Activity_ID").ToString(), Eval("Activity_Status").ToString()) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <input type="button" value="启用" onclick="return listAct('Enable')" /> <input type="button" value="停用" onclick="return listAct('Disable')" /> <input type="button" value="删除" onclick="return listAct('Del')" />
        新建：<a href="promotion_activity_edit_01.aspx?activityType=01">满额打折</a> <a href="promotion_activity_edit_02.aspx?activityType=02">满额包邮</a> <a href="promotion_activity_edit_05.aspx?activityType=05">批发打折</a>
        <div id="divResult"></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <script type="text/javascript">
            // the rows' 开启/关闭 links (ShowEnableActBtn / ShowDisableActBtn)
            function enable(activityType, activityID) { doCallBack('Enable|' + activityID + '$|' + listPage); }
            function disable(activityType, activityID) { doCallBack('Disable|' + activityID + '$|' + listPage); }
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
