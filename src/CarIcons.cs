/*
 * Keeps a row of car icons under this transform. AddCar revives the first dead icon or spawns a
 * new one from the prefab. MarkCarDead kills a random live icon and plays the lost-car sound. The
 * list is created in Start, so calls made before then do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarIcons : MonoBehaviour
{
    [SerializeField]
    private CarIcon m_carIconPrefab;
    [SerializeField]
    private CarIcon m_deadCarPrefab;


    List<CarIcon> m_carIcons;

    // Use this for initialization
    void Start()
    {
        m_carIcons = new List<CarIcon>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void AddCar()
    {
        if (m_carIcons == null)
            return;

        bool foundDead = false;
        for (int i = 0; i < m_carIcons.Count; i++)
        {
            if (m_carIcons[i].IsDead())
            {
                m_carIcons[i].SetAlive(true);
                foundDead = true;
                break;
            }
        }

        if (!foundDead)
        {
            CarIcon icon = Instantiate(m_carIconPrefab, transform);
            icon.SetAlive(true);
            m_carIcons.Add(icon);
        }
        

    }

    public void MarkCarDead()
    {
        if (m_carIcons == null)
            return;

        int live_cars = 0;
        int dead_cars = 0;

        for (int i = 0; i < m_carIcons.Count; i++)
        {

            if (!m_carIcons[i].IsDead())
            {
                live_cars += 1;
            }
            else
            {
                dead_cars += 1;
            }
        }

        // Once three icons are dead, further calls change nothing and play no sound.
        if (dead_cars >= 3)
            return;

        // Picks the r-th live icon, for example 0 to 3 when four are live, and the second loop
        // counts only live icons to reach it; with no live icons nothing changes but the sound
        // still plays.
        int r = Random.Range(0, live_cars);
        live_cars = 0;
        for (int i = 0; i < m_carIcons.Count; i++)
        {

            if (!m_carIcons[i].IsDead())
            {
                if (live_cars == r)
                {
                    m_carIcons[i].SetAlive(false);
                    break;
                }
                live_cars += 1;
            }
        }

        CWSoundManager.Instance.PlayEffect(GameSounds.Instance.LostACar, 1f);
    }
}
