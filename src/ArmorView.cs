using UnityEngine;

/// <summary>
/// The armour drawn over a vehicle in the race (a vehicle template's armorPrefab).
/// </summary>
public class ArmorView : MonoBehaviour
{
}
