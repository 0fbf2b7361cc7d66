<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.member_extendcolumns_edit"
    CodeBehind="member_extendcolumns_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员扩展字段</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        业务对象 <asp:DropDownList ID="ddlEntity" runat="server"><asp:ListItem Value="MemberBasicInfo|va_Member_BasicInfo" Text="会员" /></asp:DropDownList>
        字段标题 <prn:TextBox ID="txtColTitle" runat="server" />
        字段名 <prn:TextBox ID="txtColName" runat="server" />
        说明 <prn:TextBox ID="txtColDesc" runat="server" />
        数据类型 <asp:DropDownList ID="ddlColDataType" runat="server" />
        最大字符数 <prn:TextBox ID="txtColMaxCharacters" runat="server" />
        默认值 <prn:TextBox ID="txtColDefaultValue" runat="server" />
        选项 <prn:TextBox ID="txtOptions" runat="server" />
        数据源SQL <prn:TextBox ID="txtColDataSourceSQL" runat="server" />
        可为空 <asp:DropDownList ID="ddlColCanBeNull" runat="server"><asp:ListItem Value="1" Text="是" /><asp:ListItem Value="0" Text="否" /></asp:DropDownList>
        列表中显示 <asp:DropDownList ID="ddlColShowInList" runat="server"><asp:ListItem Value="1" Text="是" /><asp:ListItem Value="0" Text="否" /></asp:DropDownList>
        列宽 <prn:TextBox ID="txtColWidth" runat="server" />
        对齐 <asp:DropDownList ID="ddlColDataTextAlign" runat="server"><asp:ListItem Value="left" Text="左" /><asp:ListItem Value="center" Text="中" /><asp:ListItem Value="right" Text="右" /></asp:DropDownList>
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct(document.getElementById('hfKey').value ? 'update' : 'add')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
