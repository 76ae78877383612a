<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Vipuseryz.aspx.cs" Inherits="Vipuser_Vipuseryz" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>会员认证 - <%= SetUrl() %></title>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <asp:Panel ID="Panel1" runat="server">
            <h3>会员认证</h3>
            真实姓名：<asp:TextBox ID="sName" runat="server" /><br />
            证件类型：<select name="cIdentitycardType"><option value="身份证">身份证</option><option value="军官证">军官证</option><option value="护照">护照</option></select><br />
            证件号码：<input type="text" name="sIdentityCardNum" /><br />
            联系电话：<input type="text" name="Telephone" /><br />
            联系地址：<input type="text" name="Address" /><br />
            证件图片：<asp:FileUpload ID="photo" runat="server" /> (jpg、gif、bmp，300K以内)<br />
            <asp:Button ID="Button1" runat="server" Text="提交认证" OnClick="Button1_Click" />
        </asp:Panel>
        <asp:Panel ID="Panel2" runat="server" Visible="false">
            认证信息已提交，请等待审核。
        </asp:Panel>
    </form>
</body>
</html>
