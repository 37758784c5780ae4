/*
 * Returns a pooled object to GameObjectPool once a timer, started with Duration each time the pool
 * wakes the object, has finished. Update polls the timer every frame, and OnPoolSleep does
 * nothing.
 */
using com.torvinex.utils;
using UnityEngine;

public class TimedDestroy : MonoBehaviour, IPoolableGameObject
{
    public float Duration = 1f;
    private Timer DestroyTimer = new Timer();

    public PooledGameObject PooledObject { get; private set; }

    protected void Update()
    {
        if ( DestroyTimer.Finished )
            GameObjectPool.Release(gameObject);
    }

    public void OnPoolAwake()
    {
        if ( PooledObject == null ) {
            PooledObject = GetComponent<PooledGameObject>();
        }
        DestroyTimer.Start(Duration);
    }

    public void OnPoolSleep()
    {
    }

    GameObject IPoolableGameObject.gameObject
    {
        get { return gameObject; }
    }
}
