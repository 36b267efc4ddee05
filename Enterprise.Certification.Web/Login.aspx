<%@ Page Language="C#" MasterPageFile="~/NoAuthorizationMaster.master" Inherits="Enterprise.Certification.Web.Login" %>
<asp:Content ContentPlaceHolderID="NoAuthorizationHead" runat="server">
    <script type="text/javascript">
        function ConfirmGlobalCertificationCountry(countryDropDownId, globalCountryCode) {
            var country = document.getElementById(countryDropDownId);
            return country.value != globalCountryCode || window.confirm('You have chosen global certification. Continue?');
        }
    </script>
</asp:Content>
<asp:Content ContentPlaceHolderID="NoAuthorizationPlaceHolder" runat="server">
    <table>
        <tr id="EmailRow" runat="server"><td>E-mail</td><td><z:ZTextBox ID="LoginNameTextBox" runat="server" BindTo="UserName" /></td></tr>
        <tr id="PasswordRow" runat="server"><td>Password</td><td><z:ZTextBox ID="PasswordTextBox" runat="server" BindTo="Password" TextMode="Password" /></td></tr>
        <tr><td>Country</td><td><z:ZDropDownList ID="CountryDropDown" runat="server" BindTo="CountryCode" /></td></tr>
        <tr><td></td><td><asp:Button ID="SigninBtn" runat="server" Text="Sign In" OnClick="SigninBtn_Click" /></td></tr>
        <tr><td></td><td><asp:Label ID="Message" runat="server" CssClass="validationMessage" /></td></tr>
        <tr id="RegisterHereRow" runat="server"><td></td><td><a id="RegistrationPageLink" runat="server" href="~/AllAccess/Register.aspx">Register here</a></td></tr>
        <tr id="ResetPasswordRow" runat="server"><td></td><td><a href="ResetPassword.aspx">Forgotten your password?</a></td></tr>
    </table>
</asp:Content>
