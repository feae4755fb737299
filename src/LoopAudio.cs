/*
 * Fades an AudioSource in and out as a fraction of the volume it had at Start. Phases: 0 stopped,
 * 1 fading in, 2 full, 3 fading out. PlayAudio starts the PlaySequence coroutine only from phase
 * 0; from phase 3 it reverses the fade inside the running coroutine. StopAudio starts a fade-out,
 * and when the rate reaches 0 the coroutine stops the source and resets the phase to 0.
 */
using UnityEngine;
using System.Collections;

public class LoopAudio : MonoBehaviour {
	AudioSource itsAudioSource;
	float itsBaseVolume;
	float itsVolumeRate;
	float itsVolumeSpeed;
	int itsPhase;
	bool isActive;

	void Start () {
		itsAudioSource = audio;
		itsBaseVolume = itsAudioSource.volume;
		itsPhase = 0;
	}

	public void PlayAudio (float theDelay) {
		switch (itsPhase) {
		case 0:
			if (0 < theDelay) {
				itsPhase = 1;
				itsVolumeRate = 0;
				// The delay is the fade time in seconds: a delay of 2 gives a speed of 0.5 per
				// second.
				itsVolumeSpeed = 1 / theDelay;
			} else {
				itsPhase = 2;
				itsVolumeRate = 1;
			}
			itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
			StartCoroutine(PlaySequence());
			break;
		case 3:
			if (0 < theDelay) {
				itsPhase = 1;
				// The rate carries on from where the fade-out left it, so reversing mid-fade
				// causes no jump in volume.
				itsVolumeSpeed = 1 / theDelay;
			} else {
				itsPhase = 2;
				itsVolumeRate = 1;
				itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
			}
			break;
		}
	}

	public void StopAudio (float theDelay) {
		switch (itsPhase) {
		case 2:
		case 1:
			itsPhase = 3;
			if (0 < theDelay)
				itsVolumeSpeed = 1 / theDelay;
			else {
				// With no delay the rate drops straight to 0; on the next pass it goes negative
				// and the coroutine ends.
				itsVolumeRate = 0;
				itsVolumeSpeed = 1;
			}
			break;
		}
	}

	IEnumerator PlaySequence () {
		itsAudioSource.Play();
		isActive = true;
		while (isActive) {
			switch (itsPhase) {
			case 1:
				itsVolumeRate += itsVolumeSpeed * Time.deltaTime;
				if (1 < itsVolumeRate) {
					itsVolumeRate = 1;
					itsPhase = 2;
				}
				itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
				break;
			case 3:
				itsVolumeRate -= itsVolumeSpeed * Time.deltaTime;
				if (itsVolumeRate < 0) {
					itsVolumeRate = 0;
					isActive = false;
				}
				itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
				break;
			}
			// The final pass doesn't yield, so Stop and the phase reset happen in the same frame.
			if (isActive)
				yield return null;
		}
		itsAudioSource.Stop();
		itsPhase = 0;
	}
}
