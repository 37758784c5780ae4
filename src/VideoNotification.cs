/*
 * On-screen icon for a timed video-ad event. Set fills the character sprite, an optional rooster
 * count and the countdown from the entry and its configured template. OnClick opens a
 * VideoPromptDialog for that same event. While that dialog is open the icon fades out, and it
 * fades back in once the dialog closes, whoever closed it. The countdown text changes only through
 * Set or SetTimer, not in Update.
 */
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using UnityEngine;
using UnityEngine.UI;

public class VideoNotification : MonoBehaviour
{
    public Image Character;
    public GameObject Rooster;
    public Text RoosterCount;
    public Button Button;
    public Text Countdown;
    public CanvasGroup CanvasGroup;

    float alphaVelocity;

    public VideoPromptDialog Dialog { get; private set; }
    public VideoEntryTO ActiveEvent { get; private set; }
    public VideoEventTemplate ActiveTemplate { get; private set; }

    public void Set(VideoEntryTO entry, int roosterCount = 0)
    {
        // Notification events and entries without a timer are ignored, which leaves the previous
        // ActiveEvent and display as they were.
        if (entry == null || entry.Event == VideoEventType.Notification || !entry.HasTimer)
        {
            return;
        }

        ActiveEvent = entry;
        ActiveTemplate = GameConfigHandler.Instance.Data.GetVideoEventDatabaseById(ActiveEvent.ActiveEvent);

        ResourceCache.LoadSpriteIntoImage(ActiveTemplate.Sprite, Character);

        if (Rooster != null)
        {
            Rooster.SetActive(roosterCount > 0);
        }

        if (RoosterCount != null)
        {
            RoosterCount.text = roosterCount.ToString();
        }

        Countdown.text = GetTimeRemaining();
    }

    void Update()
    {
        // Cancel dialog for us if it was closed externally.
        if (Dialog != null && Dialog.IsClosed)
        {
            Dialog = null;
        }

        // Show icon if there isn't a visible dialog.
        float alpha = Dialog == null || Dialog.IsClosed ? 1.0f : 0f;
        // SmoothDamp with a 0.2 second smoothing time eases the alpha toward 1 or 0 instead of
        // snapping, and alphaVelocity carries its state from frame to frame.
        CanvasGroup.alpha = Mathf.SmoothDamp(CanvasGroup.alpha, alpha, ref alphaVelocity, 0.2f);
    }

	public void SetTimer(string time)
	{
		Countdown.text = time;
	}

    public string GetTimeRemaining()
    {
        var ret = string.Empty;
        if (ActiveEvent != null)
        {
            var now = App.Instance.Profile.Time.GetUtcNow();
            var nowSecs = DateUtils.DateTimeToUnixSecs(now);
            var eventEndSecs = ActiveEvent.UnixEventEndSecs;
            // This value is negative once the end time has passed. How that is shown is left to
            // CreateFriendlyTimeSpanString, and with no ActiveEvent the result is an empty string.
            var timeRemainingSeconds = eventEndSecs - nowSecs;
            ret = DateUtils.CreateFriendlyTimeSpanString(timeRemainingSeconds, string.Empty);
        }

        return ret;
    }

    public void OnClick()
    {
        RootUI rootUI = App.Instance.RootUI;

        // Show the dialog for more information.
        Dialog = rootUI.AddDialogPrefab(Resources.Load<VideoPromptDialog>("UIPrefabs/VideoAdPrompt"));
        Dialog.Init(rootUI);
        Dialog.Show(ActiveEvent, ActiveTemplate);
    }

    internal void SetActive(bool active)
    {
        // The object is only toggled and logged when the state actually changes, so repeated calls
        // with the same value do nothing.
        if (this.gameObject.activeSelf != active)
        {
            this.gameObject.SetActive(active);
            Logger.InfoCh("VideoAds", "Notifcation active:", active);
        }
    }
}
