using System.Web.UI;

namespace Enterprise.LocalTransport.Mobile.WebService
{
    /// <summary>
    /// Description: The webpage start up.
    /// </summary>
    public class Default : BasePage
    {
    }
}
