// Replacement of the Canis UI toolkit's touch type (namespace Canis.UI): a touch on the 3D screen, as the boxes
// that close on a touch beside them (HUDBox.OnCancelledOnScreen3D) receive it. No member of it is read.
namespace Canis.UI
{
	public class TouchInfo3D
	{
	}
}
