/*
 * Keeps an InputField's text upper case, using the app's language culture, by rewriting the text
 * on every value change while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputForceUppercase : MonoBehaviour
{
	private InputField _inputField;

	private void Awake()
	{
		_inputField = GetComponent<InputField>();
	}

	private void OnEnable()
	{
		_inputField.onValueChanged.AddListener(OnValueChanged);
	}

	private void OnDisable()
	{
		_inputField.onValueChanged.RemoveListener(OnValueChanged);
	}

	private void OnValueChanged(string value)
	{
		_inputField.text = value.ToUpper(TorviNex.Lang.Lang.Culture);
	}
}
