<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.get_member_pointcardlist"
    CodeBehind="get_member_pointcardlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>计次卡ID</th><th>计次卡</th><th>总次数</th><th>剩余次数</th><th>开始日期</th><th>到期日期</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("PointCard_ID") %></td><td><%# Eval("PointCard_Name") %></td><td><%# Eval("PointCard_SrvCount") %></td><td><%# Eval("PointCard_RemainingCount") %></td><td><%# Eval("PointCard_Begin_Date") %></td><td><%# Eval("PointCard_End_Date") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <table id="tbNoRecord" runat="server"><tr><td></td></tr></table>
    </form>
</body>
</html>
