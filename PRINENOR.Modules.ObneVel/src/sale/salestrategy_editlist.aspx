<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.sale.salestrategy_editlist"
    CodeBehind="salestrategy_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>营销策略</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlBizType" runat="server" OnSelectedIndexChanged="ddlBizType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlIsValid" runat="server" OnSelectedIndexChanged="ddlIsValid_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="" Text="是否有效" /><asp:ListItem Value="1" Text="有效" /><asp:ListItem Value="2" Text="无效" /></asp:DropDownList>
        关键词 策略名称 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td></td><td>代码</td><td>策略名称</td><td>类型</td><td>状态</td><td>开始</td><td>截止</td><td></td><td></td><td></td></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Strategy_Code") %>" /></td><td><%# Eval("Strategy_Code") %></td><td><%# Eval("Strategy_Name") %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.SaleStrategyConverter.BizTypeConverter.Convert_Value_ToText(Eval("Biz_Type").ToString()) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.SaleStrategyConverter.StrategyStatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td><td><%# Eval("Begin_Date", "{0:yyyy-MM-dd}") %></td><td><%# Eval("End_Date", "{0:yyyy-MM-dd}") %></td><td><%# ShowActIcon(Eval("Strategy_Code").ToString(), Eval("Status").ToString()) %></td><td><a href="salestrategy_edit.aspx?strategycode=<%# Eval("Strategy_Code") %>">修改</a></td><td><a href="salestrategy_config_nav.aspx?strategycode=<%# Eval("Strategy_Code") %>">规则</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <input type="button" value="启用" onclick="return listAct('Enable')" /> <input type="button" value="停用" onclick="return listAct('Disable')" /> <input type="button" value="删除" onclick="return listAct('Del')" />
        <a href="salestrategy_edit.aspx?shopcode=<%= hfShopCode.Value %>">添加营销策略</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            function senable(key) { doCallBack('Enable|' + key + '$|' + listPage); }
            function sdisable(key) { doCallBack('Disable|' + key + '$|' + listPage); }
        </script>
    </form>
</body>
</html>
