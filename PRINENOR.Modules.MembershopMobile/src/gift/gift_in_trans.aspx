<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.gift.gift_in_trans"
    CodeBehind="gift_in_trans.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>完成初始入库</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        本店礼品库存尚未初始化：初始入库的单据都入好后，完成初始入库，之后按入库类别入库。
        <input type="button" value="完成初始入库" onclick="return postAct('fininshInit', 'gift_in.aspx')" />
        <a href="gift_in.aspx">礼品入库</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
