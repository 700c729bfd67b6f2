/*
 * Holds one icon's alive or dead state and shows the matching child object; SetAlive is the only
 * method that changes the state.
 */
using UnityEngine;

public class CarIcon : MonoBehaviour
{

    public enum IconState
    {
        ALIVE,
        DEAD
    }

    [SerializeField] private GameObject m_aliveIcon;
    [SerializeField] private GameObject m_deadIcon;

    /// <summary>
    /// Starts as ALIVE, the enum's default value, until SetAlive runs, even though neither icon
    /// object has been toggled yet.
    /// </summary>
    private IconState m_state;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public bool IsDead()
    {
        return m_state == IconState.DEAD;
    }

    public void SetAlive(bool alive)
    {
        if (alive)
        {
            m_state = IconState.ALIVE;
            m_aliveIcon.SetActive(true);
            m_deadIcon.SetActive(false);
        }
        else
        {
            m_state = IconState.DEAD;
            m_aliveIcon.SetActive(false);
            m_deadIcon.SetActive(true);
        }
    }
}
