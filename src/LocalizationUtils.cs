using System.Collections.Generic;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using UnityEngine;

// Puts the translated texts into the interface's uniSWF text fields and buttons and keeps them in the current language
// (a listener of Localizations).
public class LocalizationUtils : MonoBehaviour
{
	protected Dictionary<TextField, string> translatedTexts = new Dictionary<TextField, string>();

	public void AddTranslationText(TextField tf, string key)
	{
		if (tf == null)
		{
			return;
		}
		// One key per field: adding the same field again replaces its key, and OnLanguageChanged
		// uses the latest one.
		translatedTexts[tf] = key;
		tf.text = Localizations.Instance.translate(key);
	}

	// the callback gets the button's release; with notifyInterface its mouse events also reach the Interface's OnTranslationBtns* handlers
	public void AddTranslationButton(MovieClip mc, string key, EventDispatcher.EventCallback callback, LocalizedButton.ButtonType type, LocalizedButton.Alignment alignment, bool notifyInterface = false)
	{
		// The button isn't kept here; the listeners it adds to mc keep it alive.
		new LocalizedButton(mc, type, alignment, notifyInterface);
		TextField tfLabel = mc.getChildByName<TextField>("tfLabel");
		// The label must not take the mouse, so enter, leave, down and up reach the button clip.
		tfLabel.mouseEnabled = false;
		AddTranslationText(tfLabel, key);
		mc.addEventListener(MouseEvent.MOUSE_UP, callback);
	}

	private void OnLanguageChanged()
	{
		foreach (KeyValuePair<TextField, string> translatedText in translatedTexts)
		{
			// Every registered field is rewritten in the language that is current at this point.
			translatedText.Key.text = Localizations.Instance.translate(translatedText.Value);
		}
	}
}
