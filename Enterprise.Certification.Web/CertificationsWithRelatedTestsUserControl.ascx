<%@ Control Language="C#" Inherits="Enterprise.Certification.Web.CertificationsWithRelatedTestsUserControl" %>
<%@ Register TagPrefix="uc" TagName="CertificationList" Src="~/CertificationListUserControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="ExaminationList" Src="~/ExaminationListUserControl.ascx" %>
<table>
    <tr><td><uc:CertificationList ID="CertificationListUserControl1" runat="server" CanSelect="true" /></td></tr>
    <tr><td><h2>Related Tests</h2>
        <uc:ExaminationList ID="ExaminationListUserControl1" runat="server" DataSourceID="RelatedTestsDataSource"
            UseAccreditationStyle="true" ShowPassMark="true" EmptyDataText="Select an accreditation to see its tests" /></td></tr>
    <tr id="TrainingMaterialsHeader" runat="server"><td><h2>Training Materials</h2></td></tr>
    <tr id="TrainingMaterialsGridContainer" runat="server"><td>
        <asp:GridView ID="TrainingMaterialsGridView" runat="server" DataSourceID="RelatedTrainingMaterials" AutoGenerateColumns="false"
            ShowHeader="false" OnRowDataBound="TrainingMaterialsGridView_RowDataBound" OnDataBound="TrainingMaterialsGridView_DataBound">
            <Columns><asp:TemplateField><ItemTemplate>
                <a id="TrainingMaterialAnchor" runat="server" href='<%# Eval("HM_Url") %>' target="_blank"><%# Eval("HM_Description") %></a>
            </ItemTemplate></asp:TemplateField></Columns>
        </asp:GridView></td></tr>
</table>
<z:BusinessObjectDataSource ID="RelatedTestsDataSource" runat="server" SelectMethod="GetRelatedSkillTests"
    TypeName="Enterprise.Certification.Business.CertificationBizODataSourceProvider">
    <SelectParameters><asp:ControlParameter Name="skillKey" ControlID="CertificationListUserControl1$CertificationsGridView" PropertyName="SelectedValue" /></SelectParameters>
</z:BusinessObjectDataSource>
<z:BusinessObjectDataSource ID="RelatedTrainingMaterials" runat="server" SelectMethod="GetSkillMaterials"
    TypeName="Enterprise.Certification.Business.CertificationBizODataSourceProvider">
    <SelectParameters><asp:ControlParameter Name="skillKey" ControlID="CertificationListUserControl1$CertificationsGridView" PropertyName="SelectedValue" /></SelectParameters>
</z:BusinessObjectDataSource>
