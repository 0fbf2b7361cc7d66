<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.datasrc.get_employee_list"
    CodeBehind="get_employee_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>员工</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        员工状态 <asp:DropDownList ID="ddlEmployeeStatus" runat="server" OnSelectedIndexChanged="ddlEmployeeStatus_SelectedIndexChanged" AutoPostBack="true" />
        关键字 关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table></HeaderTemplate><ItemTemplate><tr><td><%# string.Join("</td><td>", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, v => HttpUtility.HtmlEncode(System.Convert.ToString(v)))) %></td><td><input type="checkbox" name="chkItem" value="<%# Eval("Employee_Code") %>" /></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <input type="button" value="设为在职" onclick="return listAct('SetOnTheJob')" />
        <input type="button" value="设为离职" onclick="return listAct('SetDimission')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
