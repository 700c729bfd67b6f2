/*
 * Screen component with empty enable and disable hooks, so it adds no behaviour.
 */
using UnityEngine;

public class CarUnlockedScreen : MonoBehaviour
{

    void OnEnable()
    {
    }


    void OnDisable()
    {
    }
}
