<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.member_extendcolumns_editlist"
    CodeBehind="member_extendcolumns_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员扩展字段</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        业务对象 <asp:DropDownList ID="ddlEntity" runat="server" OnSelectedIndexChanged="ddlEntity_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="" Text="全部" /><asp:ListItem Value="MemberBasicInfo|va_Member_BasicInfo" Text="会员" /></asp:DropDownList>
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>字段名</th><th>字段标题</th><th>数据类型</th><th>可为空</th><th>列表中显示</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Col_Name") %></td><td><%# Eval("Col_Title") %></td><td><%# Eval("Col_DataType") %></td><td><%# Eval("Col_CanBeNull") %></td><td><%# Eval("Col_ShowInList") %></td><td><a href="member_extendcolumns_edit.aspx?rid=<%# Eval("RID") %>">修改</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <input type="button" value="删除" onclick="return listAct('Del')" />
        <a href="member_extendcolumns_edit.aspx">添加字段</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
