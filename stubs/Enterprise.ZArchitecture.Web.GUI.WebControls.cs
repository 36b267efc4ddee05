// Replacement written for this project: the page base and the Z controls of both sites.
using System.Web.UI;

namespace Enterprise.ZArchitecture.Web.GUI.WebControls
{
    public class ZPage : Page
    {
    }
}
