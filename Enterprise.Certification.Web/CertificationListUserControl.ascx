<%@ Control Language="C#" Inherits="Enterprise.Certification.Web.CertificationListUserControl" %>
<asp:GridView ID="CertificationsGridView" runat="server" DataSourceID="CertificationsDataSource" DataKeyNames="JobSkill+PK"
    AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true" OnRowCreated="CertificationsGridView_RowCreated" />
<z:BusinessObjectDataSource ID="CertificationsDataSource" runat="server" />
