<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.pointcard.pointcard_editlist"
    CodeBehind="pointcard_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>计次卡</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        状态 <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
        卡类型 <asp:DropDownList ID="ddlPointCardType" runat="server" OnSelectedIndexChanged="ddlPointCardType_SelectedIndexChanged" AutoPostBack="true" />
        卡名称 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>计次卡ID</th><th>卡名称</th><th>卡类型</th><th>售价</th><th>次数</th><th>项目名称</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("PointCard_ID") %></td><td><%# Eval("PointCard_Name") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.PointCard.PointCardTypeConverter.Convert_Value_ToText(Eval("PointCard_Type").ToString()) %></td><td><%# Eval("PointCard_Price") %></td><td><%# Eval("PointCard_SrvCount") %></td><td><%# Eval("Item_Name") %></td><td><a href="pointcard_edit.aspx?cardid=<%# Eval("PointCard_ID") %>">修改</a> <a href="pointcard_info.aspx?cardid=<%# Eval("PointCard_ID") %>">详情</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <a href="pointcard_edit.aspx">新增计次卡</a> <a href="charge_by_free_editlist.aspx">充值记录</a> <a href="charge_by_month_editlist.aspx">包月卡充值记录</a>
        <input type="button" value="删除" onclick="return listAct('Del')" /> <input type="button" value="启用" onclick="return listAct('Enable')" /> <input type="button" value="停用" onclick="return listAct('Disable')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
