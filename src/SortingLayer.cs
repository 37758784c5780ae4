/*
 * Applies one sorting layer name and order to the Renderer on a GameObject and, when
 * includeChildren is set, to every descendant by recursion. The serialized settings are pushed on
 * Start, whenever the inspector validates them and on RefreshSortingLayer; ChangeSortingLayer can
 * also be called with other values.
 */
using UnityEngine;

public class SortingLayer: MonoBehaviour
{
    [SerializeField] public bool includeChildren;
    [SerializeField] public bool includeParticleSystems;
    [SerializeField] public string sortingLayerName;
    [SerializeField] public int orderInLayer;

    private Renderer renderer;
    private ParticleSystem particleSystem;

    private void Start()
    {
        ChangeSortingLayer(gameObject, sortingLayerName, orderInLayer, includeChildren);
    }

    private void OnValidate()
    {
        ChangeSortingLayer(gameObject, sortingLayerName, orderInLayer, includeChildren);
    }

    public void RefreshSortingLayer()
    {
        ChangeSortingLayer(gameObject, sortingLayerName, orderInLayer, includeChildren);
    }

    public void ChangeSortingLayer(GameObject gameObject, string sortingLayerName, int orderInLayer = 0, bool includeChildren = true)
    {
        // These fields are overwritten on each recursive call and end up holding the last visited
        // object's components.
        renderer = gameObject.GetComponent<Renderer>();
        particleSystem = gameObject.GetComponent<ParticleSystem>();
        if (renderer != null)
        {
            renderer.sortingLayerName = sortingLayerName;
            renderer.sortingOrder = orderInLayer;
        }

        // includeParticleSystems is read from this component, not passed down, so one flag governs
        // the whole hierarchy.
        if (particleSystem != null && includeParticleSystems)
        {
            ParticleSystemRenderer particleSystemRenderer =  particleSystem.GetComponent<ParticleSystemRenderer>();
            particleSystemRenderer.sortingLayerName = sortingLayerName;
            particleSystemRenderer.sortingOrder = orderInLayer;
        }

        if (includeChildren)
        {
            foreach (Transform child in gameObject.transform)
            {
                ChangeSortingLayer(child.gameObject, sortingLayerName, orderInLayer, includeChildren);
            }
        }
    }
}
