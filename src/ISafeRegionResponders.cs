/*
 * Lets an object reposition itself from a given SAUIScreenConfig.
 */
using com.torvinex.unityui;
using UnityEngine;

public interface ISafeRegionResponders
{
    void UpdatePosition(SAUIScreenConfig screenConfig);
}
