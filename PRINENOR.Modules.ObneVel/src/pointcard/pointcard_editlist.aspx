<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.pointcard.pointcard_editlist"
    CodeBehind="pointcard_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>计次卡</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:DropDownList ID="ddlPointCardType" runat="server" OnSelectedIndexChanged="ddlPointCardType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
        关键字 <a href="pointcard_edit.aspx">新增计次卡</a> <a href="pointcard_sale.aspx">售卡</a> <a href="pointcard_sale_editlist.aspx">售卡记录</a><br />
        卡名称 <asp:TextBox ID="txtKeyWords" runat="server" /> <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>卡名称</th><th>卡类型</th><th>售价</th><th>次数</th><th>有效期</th><th>生效规则</th><th>状态</th><th>创建日期</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("PointCard_Name")) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.PointCardTypeConverter.Convert_Value_ToText(Eval("PointCard_Type").ToString()) %></td><td><%# Eval("PointCard_Price", "{0:F2}") %></td><td><%# Eval("PointCard_SrvCount") %></td><td><%# Eval("PointCard_ValidTerm_Number") %><%# HttpUtility.HtmlEncode(Eval("PointCard_ValidTerm_Unit")) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.PointCardEnableRuleConverter.Convert_Value_ToText(Eval("PointCard_Enable_Rule").ToString()) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.PointCardStatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td><td><%# Eval("Create_Date", "{0:yyyy-MM-dd}") %></td><td><input type="checkbox" name="chkItem" value="<%# Eval("PointCard_ID") %>" /> <a href="pointcard_edit.aspx?cardid=<%# Eval("PointCard_ID") %>">修改</a> <a href="pointcard_info.aspx?cardid=<%# Eval("PointCard_ID") %>">详细</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="启用" onclick="return listAct('Enable')" />
        <input type="button" value="停用" onclick="return listAct('Disable')" />
        <input type="button" value="删除" onclick="return listAct('Del')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
