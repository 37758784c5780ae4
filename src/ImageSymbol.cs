/*
 * Exposes an assigned Image's sprite as a UI symbol property; without an Image, reads give null
 * and writes are ignored.
 */
using com.torvinex.unityui;
using UnityEngine;
using UnityEngine.UI;

public class ImageSymbol : MonoBehaviour
{
	public Image ImageObject;

	[UISymbolProperty]
	public Sprite Sprite
	{
		get
		{
			return ImageObject ? ImageObject.sprite : null;
		}
		set
		{
			if (ImageObject)
			{
				ImageObject.sprite = value;
			}
		}
	}
}
