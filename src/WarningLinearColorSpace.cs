/*
 * Shows the warning text only when the active color space is not Linear.
 */
using UnityEngine;

public class WarningLinearColorSpace: MonoBehaviour
{
    public UnityEngine.UI.Text warningText;

    public void Start()
    {
        warningText.enabled = QualitySettings.activeColorSpace != ColorSpace.Linear;
    }
}
