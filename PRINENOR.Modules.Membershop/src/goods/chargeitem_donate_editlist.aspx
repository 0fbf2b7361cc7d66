<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_donate_editlist"
    CodeBehind="chargeitem_donate_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>项目赠送单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        操作员 <asp:DropDownList ID="ddlOperators" runat="server" OnSelectedIndexChanged="ddlOperators_SelectedIndexChanged" AutoPostBack="true" />
        赠送类型 <asp:DropDownList ID="ddlDonateType" runat="server" OnSelectedIndexChanged="ddlDonateType_SelectedIndexChanged" AutoPostBack="true" />
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server" ><asp:ListItem Value="1" Text="项目编码" /><asp:ListItem Value="2" Text="项目名称" /><asp:ListItem Value="3" Text="会员姓名" /><asp:ListItem Value="4" Text="卡号" /><asp:ListItem Value="5" Text="操作员" /><asp:ListItem Value="6" Text="单号" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server" ><asp:ListItem Value="1" Text="赠送日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>赠送时间</th><th>交易流水号</th><th>项目编码</th><th>项目名称</th><th>单位</th><th>单价</th><th>数量</th><th>金额</th><th>会员卡号</th><th>会员姓名</th><th>备注</th><th>操作员</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("MasterID") %>" /></td><td><%# Eval("Operate_Date") %></td><td><%# Eval("BizNo") %></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Amount") %></td><td><%# Eval("CardNo") %></td><td><%# Eval("Name") %></td><td><%# Eval("Remark") %></td><td><%# Eval("Operator_Name") %></td><td><a href="../sale/chargeitem_donate_cx.aspx?bizNo=<%# Eval("BizNo") %>">撤销</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        撤销原因 <asp:DropDownList ID="ddlCXReason" runat="server"><asp:ListItem Value="操作失误" Text="操作失误" /><asp:ListItem Value="客户要求" Text="客户要求" /><asp:ListItem Value="其他原因" Text="其他原因" /></asp:DropDownList>
        短信通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        <a href="chargeitem_donate.aspx">赠送项目</a>
        <input type="button" value="撤销选中的赠送单" onclick="return listAct('CX')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
