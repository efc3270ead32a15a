/*
 * Plays the gatling gun sound at this object's position once a second, rescheduling from the
 * current time after each play.
 */
using UnityEngine;

public class AudioTester : MonoBehaviour
{
	private float timer;
	private float duration = 1;

	private void Awake()
	{
		timer = Time.time + duration;
	}

	void Update()
    {
        if (timer < Time.time)
        {
			timer = Time.time + duration;
			Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.Gun_Gatling, transform.position);
		}	
	}
}
