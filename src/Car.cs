using UnityEngine;

/// <summary>
/// Marks the player's car, which obstacles look for on what hits them.
/// </summary>
public class Car : MonoBehaviour
{
}
