<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.employee_editlist"
    CodeBehind="employee_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>员工管理</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        门店 <asp:DropDownList ID="ddlShops" runat="server" OnSelectedIndexChanged="ddlShops_SelectedIndexChanged" AutoPostBack="true" />
        员工状态 <asp:DropDownList ID="ddlEmployeeStatus" runat="server" OnSelectedIndexChanged="ddlEmployeeStatus_SelectedIndexChanged" AutoPostBack="true" />
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>员工编号</th><th>员工姓名</th><th>手机号</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Employee_Code") %>" /></td><td><%# Eval("Employee_Code") %></td><td><%# Eval("Employee_Name") %></td><td><%# Eval("MobileNo") %></td><td><a href="employee_edit.aspx?employeecode=<%# Eval("Employee_Code") %>">修改</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="设为在职" onclick="return listAct('SetOnTheJob')" />
        <input type="button" value="设为离职" onclick="return listAct('SetDimission')" />
        <a href="employee_edit.aspx">添加员工</a> <a href="employee_import.aspx">员工导入</a> <a href="employee_importlog.aspx">导入记录</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
