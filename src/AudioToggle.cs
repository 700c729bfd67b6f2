/*
 * Flips the global mute through the sound manager when pressed, then sets the listener volume and
 * shows the on or off object to match.
 */
using UnityEngine;

public class AudioToggle : MonoBehaviour {

	[SerializeField] private GameObject m_on;
	[SerializeField] private GameObject m_off;

	// Use this for initialization
	void Start () {
        Configure();
	}

    public void OnPressed()
    {
        CWSoundManager.Instance.MuteAllToggle();
        Configure();
    }

    void Configure()
    {
        // Volume follows only the music mute flag, so sound is fully on or fully off.
        AudioListener.volume = CWSoundManager.Instance.IsMusicMuted() ? 0 : 1;
        
        m_on.SetActive(!CWSoundManager.Instance.IsMusicMuted());
		m_off.SetActive(CWSoundManager.Instance.IsMusicMuted());
    }

}
