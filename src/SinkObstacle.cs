/*
 * Sinks an obstacle into the ground after a car first hits it, and plays a bump sound on every car
 * collision.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SinkObstacle : MonoBehaviour {

	private const float SINK_DISTANCE = 2f;
	private const float SINK_TIME = 0.2f;

	[SerializeField]
	private float m_sinkDelay = 0.4f;

	private bool m_hit;

	private void Start()
	{
		m_hit = false;
	}

	public void OnCollisionEnter(Collision collision)
	{
		var car = collision.gameObject.GetComponent<Car>();
		if (car != null)
		{
			if (!m_hit)
			{
				m_hit = true;
				StartCoroutine(Sink());
			}
			CWSoundManager.Instance.PlayEffect(GameSounds.Instance.Bump);
		}
	}

	private IEnumerator Sink()
	{
		yield return new WaitForSeconds(m_sinkDelay);

		float distance = 0f;
		while (distance < SINK_DISTANCE)
		{
			yield return null;

			// 2 units over 0.2 seconds gives 10 units per second, and the last frame can carry the
			// obstacle slightly past 2 units.
			float speed = SINK_DISTANCE/SINK_TIME;

			Vector3 pos = transform.localPosition;
			pos.y -= speed*Time.deltaTime;

			distance += speed*Time.deltaTime;

			transform.localPosition = pos;
		}
	}
}
