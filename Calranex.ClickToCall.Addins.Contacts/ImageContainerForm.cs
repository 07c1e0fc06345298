using System.ComponentModel;
using System.Windows.Forms;

namespace Calranex.ClickToCall.Addins.Contacts
{
  /// <summary>
  /// Container form for the single preloaded images
  /// </summary>
  public partial class ImageContainerForm : Form
  {
    /// <summary>
    /// Constructor initializes the component
    /// </summary>
    public ImageContainerForm()
    {
      // The picture boxes are public so callers can take the icons loaded here.
      InitializeComponent();
    }
  }
}
