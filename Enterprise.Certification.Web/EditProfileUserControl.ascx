<%@ Control Language="C#" Inherits="Enterprise.Certification.Web.EditProfileUserControl" %>
<table>
    <tr><td>Title</td><td><z:ZTextBox ID="TitleTextBox" runat="server" BindTo="HA_Title" /></td></tr>
    <tr><td>Full Name</td><td><z:ZTextBox ID="FullNameTextBox" runat="server" BindTo="HA_FullName" /></td></tr>
    <tr><td>Name Suffix</td><td><z:ZTextBox ID="NameSuffixTextBox" runat="server" BindTo="HA_NameSuffix" /></td></tr>
    <tr><td>Date of Birth</td><td><z:ZDateEdit ID="DobDateEdit" runat="server" BindTo="HA_DateOfBirth" /></td></tr>
    <tr><td>Gender</td><td><z:ZDropDownList ID="GenderDropDown" runat="server" BindTo="HA_Gender" /></td></tr>
    <tr><td>Address</td><td><z:ZTextBox ID="Address1TextBox" runat="server" BindTo="HA_Address1" /></td></tr>
    <tr><td></td><td><z:ZTextBox ID="Address2TextBox" runat="server" BindTo="HA_Address2" /></td></tr>
    <tr><td>City</td><td><z:ZTextBox ID="CityTextBox" runat="server" BindTo="HA_City" /></td></tr>
    <tr><td>State</td><td><z:ZTextBox ID="StateTextBox" runat="server" BindTo="HA_State" /></td></tr>
    <tr><td>Postcode</td><td><z:ZTextBox ID="PostcodeTextBox" runat="server" BindTo="HA_Postcode" /></td></tr>
    <tr><td>Country</td><td><z:ZDropDownList ID="CountryDropDown" runat="server" BindTo="HA_CountryCode" /></td></tr>
    <tr><td>E-mail</td><td><z:ZTextBox ID="EmailTextBox" runat="server" BindTo="HA_EmailAddress" /></td></tr>
    <tr><td>Mobile</td><td><z:ZTextBox ID="MobileTextBox" runat="server" BindTo="HA_MobilePhone" /></td></tr>
    <tr><td>Home</td><td><z:ZTextBox ID="HomeTextBox" runat="server" BindTo="HA_HomePhone" /></td></tr>
    <tr><td>Fax</td><td><z:ZTextBox ID="FaxTextBox" runat="server" BindTo="HA_Fax" /></td></tr>
    <tr><td>Work</td><td><z:ZTextBox ID="WorkTextBox" runat="server" BindTo="HA_WorkPhone" /></td></tr>
    <tr><td>Extension</td><td><z:ZTextBox ID="ExtensionTextBox" runat="server" BindTo="HA_WorkPhoneExtension" /></td></tr>
    <tr><td>Challenge Phrase</td><td><z:ZDropDownList ID="ChallengePhraseTypeDropDown" runat="server" BindTo="HA_ChallengePhraseType" />
        <z:ZTextBox ID="ChallengePhrase" runat="server" BindTo="HA_ChallengePhrase" /></td></tr>
    <tr><td>Nationality</td><td><z:ZDropDownList ID="NationalityDropDown" runat="server" BindTo="HA_NationalityCode" /></td></tr>
    <tr><td></td><td><z:ZButton ID="SaveButton" runat="server" Text="Save" OnClick="SaveButton_Click" /></td></tr>
</table>
