// Replacement written for this project: the categories of resource strings.
namespace Enterprise.ZArchitecture.Core.Web.Resources
{
    public enum ResourceStringCategory
    {
        Application
    }
}
