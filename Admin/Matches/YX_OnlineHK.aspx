<%@ Page Language="C#" AutoEventWireup="true" CodeFile="YX_OnlineHK.aspx.cs" Inherits="Admin_Matches_YX_OnlineHK" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>在线支付设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>在线支付设置</h3>
        <fieldset>
            <legend>编号 <asp:Label ID="Label1" runat="server" /></legend>
            名称：<asp:TextBox ID="TextBox2" runat="server" /><br />
            商户号：<asp:TextBox ID="TextBox3" runat="server" /><br />
            密钥：<asp:TextBox ID="TextBox4" runat="server" /><br />
            帐户：<asp:TextBox ID="TextBox7" runat="server" /><br />
            <asp:CheckBox ID="CheckBox1" runat="server" Text="开启" /><br />
            <asp:Button ID="Button1" runat="server" Text="保存" OnClick="Button1_Click" />
        </fieldset>
        <fieldset>
            <legend>编号 <asp:Label ID="Label2" runat="server" /></legend>
            名称：<asp:TextBox ID="TextBox1" runat="server" /><br />
            商户号：<asp:TextBox ID="TextBox5" runat="server" /><br />
            密钥：<asp:TextBox ID="TextBox6" runat="server" /><br />
            <asp:CheckBox ID="CheckBox2" runat="server" Text="开启" /><br />
            <asp:Button ID="Button2" runat="server" Text="保存" OnClick="Button2_Click" />
        </fieldset>
        <fieldset>
            <legend>编号 <asp:Label ID="Label3" runat="server" /></legend>
            名称：<asp:TextBox ID="TextBox8" runat="server" /><br />
            商户号：<asp:TextBox ID="TextBox9" runat="server" /><br />
            密钥：<asp:TextBox ID="TextBox10" runat="server" /><br />
            帐户：<asp:TextBox ID="TextBox11" runat="server" /><br />
            <asp:CheckBox ID="CheckBox3" runat="server" Text="开启" /><br />
            <asp:Button ID="Button3" runat="server" Text="保存" OnClick="Button3_Click" />
        </fieldset>
    </form>
</body>
</html>
