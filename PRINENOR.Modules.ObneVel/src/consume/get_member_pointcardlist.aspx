<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.consume.get_member_pointcardlist"
    CodeBehind="get_member_pointcardlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>计次卡</th><th>类型</th><th>总次数</th><th>剩余次数</th><th>到期日期</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("PointCard_Name")) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.PointCardTypeConverter.Convert_Value_ToText(Eval("PointCard_Type").ToString()) %></td><td><%# Eval("PointCard_SrvCount") %></td><td><%# Eval("PointCard_RemainingCount") %></td><td><%# FormatExpireDate(Eval("PointCard_End_Date", "{0:yyyy-MM-dd}"), Eval("PointCard_Type").ToString()) %></td><td><input type="radio" name="pointCard" value="<%# Eval("RID") %>" /></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <table id="tbNoRecord" runat="server"><tr><td>该会员没有可用的计次卡</td></tr></table>
    </form>
</body>
</html>
