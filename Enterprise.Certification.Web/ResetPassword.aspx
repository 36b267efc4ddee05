<%@ Page Language="C#" MasterPageFile="~/NoAuthorizationMaster.master" Inherits="Enterprise.Certification.Web.ResetPassword" %>
<asp:Content ContentPlaceHolderID="NoAuthorizationPlaceHolder" runat="server">
    <table id="ResetPasswordTable" runat="server">
        <tr><td>E-mail</td><td><z:ZTextBox ID="EmailTextBox" runat="server" BindTo="EmailAddress" /></td></tr>
        <tr id="InvalidEmailRow" runat="server" visible="false"><td></td><td class="validationMessage">No account has this e-mail address.</td></tr>
        <tr><td></td><td><z:ZButton ID="ResetButton" runat="server" Text="Reset Password" OnClick="ResetButton_Click" /></td></tr>
    </table>
    <div id="PasswordResetMessage" runat="server" visible="false">A new password has been sent to you by e-mail.</div>
</asp:Content>
