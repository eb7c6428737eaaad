/*
 * Fills one UI element from a Controller according to the chosen Type: an icon texture, the
 * controller name, or the object's visibility depending on whether the controller is a
 * NetworkController.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerDisplayItem : DisplayItem 
{
	public enum Type
	{
		ControllerName,
		DeviceIcon,
		JoinIcon,
		OnIfApp,
		OffIfApp,
	}

	public Type _Type;

	public virtual void Initialise(Controller controller)
	{
		switch(_Type)
		{

			case Type.JoinIcon:
				RawImageWidget.texture = controller.JoinIcon;
			break;
			
			case Type.DeviceIcon:
				RawImageWidget.texture = controller.DeviceIcon;
			break;

			case Type.ControllerName:
				TextWidget.text = controller.ControllerName;
			break;

			// OnIfApp and OffIfApp are mirror images: the object shows only for a
			// NetworkController, or only for any other controller.
			case Type.OnIfApp :
				gameObject.SetActive((controller as NetworkController) != null);
			break;
			
			case Type.OffIfApp:
				gameObject.SetActive((controller as NetworkController) == null);
			break;

		}
		
	}
}
