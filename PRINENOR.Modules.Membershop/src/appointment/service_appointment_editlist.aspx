<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.appointment.service_appointment_editlist"
    CodeBehind="service_appointment_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>服务预约</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        状态 <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server" ><asp:ListItem Value="1" Text="姓名" /><asp:ListItem Value="2" Text="卡号" /><asp:ListItem Value="3" Text="手机" /><asp:ListItem Value="4" Text="服务名称" /><asp:ListItem Value="5" Text="门店" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        预约日期 <asp:DropDownList ID="ddlAppointmentDateRule" runat="server" ><asp:ListItem Value="1" Text="预约日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtAppointmentDateBegin" runat="server" />
        到 <prn:TextBox ID="txtAppointmentDateEnd" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server" ><asp:ListItem Value="1" Text="申请日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>会员姓名</th><th>手机号</th><th>预约项目</th><th>预约服务日期</th><th>预约申请提交时间</th><th>申请状态</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Member_Name") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Appointment_Date") %></td><td><%# Eval("Order_Date") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointmentConverter.AppointmentStatusConverter.Convert_Value_ToText(Eval("Status").ToString(), false) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        改约到 <prn:TextBox ID="txtAppointmentDate" runat="server" />
        撤销原因 <asp:DropDownList ID="ddlCXReason" runat="server" ><asp:ListItem Value="操作失误" Text="操作失误" /><asp:ListItem Value="客户要求" Text="客户要求" /><asp:ListItem Value="其他原因" Text="其他原因" /></asp:DropDownList>
        <a href="service_appointment_add.aspx">新预约</a> <a href="canceled_service_appointment_editlist.aspx">已取消的预约</a> <a href="service_appointment_statinfo.aspx">预约统计</a>
        <input type="button" value="确认选中的预约" onclick="return listAct('Confirm')" /> <input type="button" value="改约到上面的时间" onclick="return changeDate()" /> <input type="button" value="取消选中的预约" onclick="return listAct('CX')" />
        <script type="text/javascript">
            // AppointmentChange carries the new time where the other actions carry their reason
            function changeDate() {
                var ids = checkedIds();
                if (!ids) { showResult('请选择要操作的记录！'); return false; }
                doCallBack('AppointmentChange|' + ids + '$' + document.getElementById('txtAppointmentDate').value + '|' + listPage);
                return false;
            }
        </script>
        <div id="divResult"></div>
    </form>
</body>
</html>
