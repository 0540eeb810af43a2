using pumpkin.display;
using pumpkin.events;
using UnityEngine;

// A uniSWF button with a translated label (made by LocalizationUtils.AddTranslationButton): it shows its up/ov/dn frames,
// on its three pieces too when small, and, when asked to, tells the Interface of its mouse events.
public class LocalizedButton
{
	public enum ButtonType
	{
		big,
		small
	}

	public enum Alignment
	{
		left,
		center
	}

	public MovieClip mc;

	public ButtonType type;

	public Alignment alignment;

	protected bool notifyInterface;

	protected AS2_Interface interfaces;

	public LocalizedButton(MovieClip _mc, ButtonType _type, Alignment _alignment, bool _notifyInterface)
	{
		mc = _mc;
		type = _type;
		alignment = _alignment;
		notifyInterface = _notifyInterface;
		// Needs an object tagged Interface that carries AS2_Interface when the button is built.
		interfaces = GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>();
		// The button shows the up frame before any mouse event arrives.
		SetState("up");
		mc.addEventListener(MouseEvent.MOUSE_ENTER, OnEnter);
		mc.addEventListener(MouseEvent.MOUSE_LEAVE, OnLeave);
		mc.addEventListener(MouseEvent.MOUSE_DOWN, OnDown);
		mc.addEventListener(MouseEvent.MOUSE_UP, OnUp);
	}

	protected void SetState(string label)
	{
		// Small buttons are made of pieces, and the Interface sets the frame on each piece. Big
		// ones jump to the label on the clip itself.
		if (type == ButtonType.small)
		{
			interfaces.SetSmallButtonChildrenState(mc, label);
		}
		else
		{
			mc.gotoAndStop(label);
		}
	}

	private void OnEnter(CEvent evt)
	{
		SetState("ov");
		if (notifyInterface)
		{
			interfaces.OnTranslationBtnsEnter(this);
		}
	}

	private void OnLeave(CEvent evt)
	{
		SetState("up");
		if (notifyInterface)
		{
			interfaces.OnTranslationBtnsLeave(this);
		}
	}

	private void OnDown(CEvent evt)
	{
		SetState("dn");
	}

	private void OnUp(CEvent evt)
	{
		// On release the pointer is still over the button, so it goes back to "ov", not "up".
		SetState("ov");
		if (notifyInterface)
		{
			interfaces.OnTranslationBtnsClick(this);
		}
	}
}
