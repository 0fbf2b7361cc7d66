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
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"></HeaderTemplate><ItemTemplate><tr><td><a href="promotion_activity_edit_<%# Eval("Activity_Type") %>.aspx?activityID=<%# Eval("Activity_ID") %>"><%# Eval("Activity_Name") %></a></td><td><%# PRINENOR.Modules.Shop.Core.Enums.Activity.Converter.ActivityTypeConverter.Convert_Value_ToText(Eval("Activity_Type").ToString()) %></td><td><%# Eval("Activity_Begin_Date") %> - <%# Eval("Activity_End_Date") %><%# ShowExpiredNote((DateTime)Eval("Activity_End_Date")) %></td><td><%# PRINENOR.Modules.Shop.Core.Enums.Activity.Converter.ActivityStatusConverter.Convert_Value_ToText(Eval("Activity_Status").ToString(), true) %></td><td><%# ShowEnableActBtn(Eval("Activity_Type").ToString(), Eval("Activity_ID").ToString(), Eval("Activity_Status").ToString()) %><%# ShowDisableActBtn(Eval("Activity_Type").ToString(), Eval("Activity_ID").ToString(), Eval("Activity_Status").ToString()) %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
    </form>
</body>
</html>
