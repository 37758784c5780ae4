/*
 * Exposes a RoadRunner instance to whatever holds the implementing object.
 */
using UnityEngine;

public interface IRoadRunner
{
    RoadRunner Runner { get;}

}
