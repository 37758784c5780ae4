/*
 * UI element that follows a world transform through SAUIWorldTracker and can be recycled through a
 * PooledGameObject. Each tracking update records the target's position. When the target is lost,
 * the element stays at that last spot and then either fades out over DestroyDelay before going
 * back to the pool, or, without a Graphic, waits DestroyDelay before being released. Waking from
 * the pool and OnEnable both restore the Graphic's starting colour that the fade changed.
 */
using UnityEngine;

using com.torvinex.utils;
using com.torvinex.unityui;
using UnityEngine.UI;

using DG.Tweening;

public class WorldTrackingUI : SAUIWorldTracker, IPoolableGameObject
{
    PooledGameObject pooledObject;
    public PooledGameObject PooledObject { get { return this.pooledObject; } }

    // Optional
    public Graphic Graphic;
    Vector3 LastPosition;
    Color StartColor;

    public float DestroyDelay;
    float timeToDestroy;

    protected override void Awake()
    {
        base.Awake();

        this.pooledObject = gameObject.AddMissingComponent<PooledGameObject>();

        if (Graphic != null)
        {
            StartColor = Graphic.color;
        }
    }

    public override void UpdateTracking()
    {
        base.UpdateTracking();
        if (TrackingTransform)
        {
            // This position is what OnTrackingTransformLost pins the element to once the transform
            // is gone.
            LastPosition = TrackingTransform.position;
        }
    }

    void IPoolableGameObject.OnPoolAwake()
    {
        if (Graphic != null)
        {
            Graphic.color = StartColor;
        }

        UpdateTracking();
    }

    void IPoolableGameObject.OnPoolSleep()
    {

    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (Graphic != null)
        {
            Graphic.color = StartColor;
        }
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();

        if (timeToDestroy > 0)
        {
            timeToDestroy -= Time.deltaTime;
            if (timeToDestroy <= 0)
            {
                Release();
            }
        }
    }

    protected override void OnTrackingTransformLost()
    {
        if (Graphic != null)
        {
            // With DestroyDelay 2, the fade waits 0.5 seconds and then runs for 1.5 seconds, so
            // the release comes 2 seconds after the loss.
            Graphic.DOFade(0, 0.75f * DestroyDelay).SetDelay(0.25f * DestroyDelay).OnComplete(() =>
            {
                pooledObject.Release();
            });
        }
        else if (pooledObject)
        {
            // LateUpdate counts this down and calls Release at zero. A DestroyDelay of zero or
            // less leaves the countdown inactive, so nothing is released.
            timeToDestroy = DestroyDelay;
        }

        // Keeps the element at the last position recorded in UpdateTracking now that there is no
        // transform to follow.
        TrackingWorldPosition = LastPosition;
    }

    public void LoseTracking()
    {
        TrackingTransform = null;
    }

    public void Release()
    {
        if (pooledObject)
        {
            pooledObject.Release();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    GameObject IPoolableGameObject.gameObject
    {
        get { return base.gameObject; }
    }
}
