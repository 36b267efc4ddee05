<%@ Page Language="C#" MasterPageFile="~/AuthorizedMaster.master" Inherits="Enterprise.Certification.Web.ChangePassword" %>
<asp:Content ContentPlaceHolderID="AuthorizedPlaceHolder" runat="server">
    <div id="PasswordChangedMessage" runat="server" visible="false">Your password has been changed. It has been sent to you by e-mail.</div>
    <table>
        <tr><td>Login</td><td><z:ZTextLabel ID="LoginLabel" runat="server" BindTo="LoginName" /></td></tr>
        <tr><td>Old Password</td><td><z:ZTextBox ID="OldPasswordTextBox" runat="server" BindTo="OldPassword" TextMode="Password" /></td></tr>
        <tr><td>New Password</td><td><z:ZTextBox ID="NewPasswordTextBox" runat="server" BindTo="NewPassword" TextMode="Password" /></td></tr>
        <tr><td>Confirm Password</td><td><z:ZTextBox ID="ConfirmPasswordTextBox" runat="server" BindTo="ConfirmPassword" TextMode="Password" /></td></tr>
        <tr><td></td><td><z:ZButton ID="ChangeButton" runat="server" Text="Change" OnClick="ChangeButton_Click" /></td></tr>
    </table>
</asp:Content>
