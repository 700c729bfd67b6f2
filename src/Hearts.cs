/*
 * Shows a lives count as heart animations and plays a sound when the count goes up or down. The
 * first call sets every heart straight to full or empty. Later calls animate only the hearts
 * between the old and new counts.
 */
using UnityEngine;

public class Hearts : MonoBehaviour {

    /// <summary>
    /// The value -1 means no count has been shown yet, which selects the direct full-or-empty path
    /// and skips the sound.
    /// </summary>
    private int lastNumLives = -1;

	[SerializeField] private GameObject[] m_fullHearts;
	[SerializeField] private GameObject[] m_emptyHearts;

	[SerializeField] private Animator[] m_heartAnimators;

	public void ShowNumLives(int numLives){

        if( lastNumLives < 0 )
        {
            for (int i = 0; i < m_heartAnimators.Length; i++)
            {
                if( i < numLives )
                {
                    m_heartAnimators[i].Play("full heart", -1, 0f);
                } else
                {
                    m_heartAnimators[i].Play("empty heart", -1, 0f);
                }
            }
        } else
        {
            if( numLives >= 0 )
            {
                if( numLives > lastNumLives )
                {
                    // For example, going from 1 to 3 lives plays the gain animation on hearts 1
                    // and 2.
                    for (int i = lastNumLives; i < numLives; i++)
                    {
                        m_heartAnimators[i].Play("receive a life", -1, 0f);
                    }
                } else if( numLives < lastNumLives )
                {
                    for (int i = numLives; i < lastNumLives; i++)
                    {
                        m_heartAnimators[i].Play("lose a life", -1, 0f);
                    }
                }
            }
        }

		
		if( lastNumLives >= 0 )
		{
			if( lastNumLives > numLives )
			{
				CWSoundManager.Instance.PlayEffect(GameSounds.Instance.LostACar, 1f);
			} else if( lastNumLives < numLives )
			{
				CWSoundManager.Instance.PlayEffect(GameSounds.Instance.AddALife, 1f);
			}
		}
        lastNumLives = numLives;
	}

}
