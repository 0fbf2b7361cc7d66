<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.appointment.service_appointment_editlist"
    CodeBehind="service-appointment-editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>服务预约</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="myRepeater" runat="server"><ItemTemplate><tr><td><%# Eval("Member_Name") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Appointment_Date") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointmentConverter.AppointmentStatusConverter.Convert_Value_ToText(Eval("Status").ToString(), false) %></td><td><%# Eval("Shop_Name") %></td></tr></ItemTemplate></asp:Repeater>
        关键词 <prn:TextBox ID="txtKeywords" runat="server" />
        至 <prn:TextBox ID="txtEndDate" runat="server" />
        <input type="button" value="查询" onclick="location.href = '?issearch=1' + '&keywords=' + encodeURIComponent(txtKeywords.value) + '&enddate=' + txtEndDate.value + '&begindate=' + txtBeginDate.value" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
        <asp:HiddenField ID="hfPageCnt" runat="server" />
        <asp:HiddenField ID="hfPageSize" runat="server" />
        <asp:HiddenField ID="hfRdCnt" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:Literal ID="ltStatDateRange" runat="server" />
        日期 <prn:TextBox ID="txtBeginDate" runat="server" /> ~
        <input type="hidden" name="rdCnt" value="<%= hfRdCnt.Value %>" />
        <input type="hidden" name="pageSize" value="<%= hfPageSize.Value %>" />
        <input type="hidden" name="sqlCondition" value="<%= HttpUtility.HtmlAttributeEncode(hfSQLCondition.Value) %>" />
        <input type="hidden" name="customArgs" value="<%= HttpUtility.HtmlAttributeEncode(hfCustomArgs.Value) %>" />
        共 <%= hfRdCnt.Value %> 条，<%= hfPageCnt.Value %> 页　第 <input type="text" name="pageIndex" value="1" size="3" /> 页
        <input type="button" value="翻页" onclick="return postAct('PageTo')" />
        <table><thead><tr><th>姓名</th><th>手机号</th><th>项目</th><th>预约日期</th><th>状态</th><th>门店</th></tr></thead><tbody id="divResult"></tbody></table>
        <script type="text/javascript">postAct('PageTo');</script>
        <a href="service-appointment-stat.aspx">预约统计</a> <a href="../default.aspx">首页</a>
    </form>
</body>
</html>
