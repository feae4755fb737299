/*
 * Keeps a volume position in the range 0 to 1000 and turns it into the global AudioListener
 * volume. On Awake the position is read from PlayerPrefs when a key is set, or else taken from the
 * default. SetVolumePosition changes it at run time. SavePrefs writes it back under the same key.
 */
using UnityEngine;

public class AudioVolumeManager : MonoBehaviour {
	public string itsPrefsKey;
	public int itsDefaultPosition;

	int itsCurrentPosition;

	void Awake () {
		if (0 < itsPrefsKey.Length)
			itsCurrentPosition = Mathf.Clamp(PlayerPrefs.GetInt(itsPrefsKey, itsDefaultPosition), 0, 1000);
		else
			itsCurrentPosition = Mathf.Clamp(itsDefaultPosition, 0, 1000);
		SetAudioVolume(itsCurrentPosition);
	}

	public void SetVolumePosition (int thePosition) {
		itsCurrentPosition = Mathf.Clamp(thePosition, 0, 1000);
		SetAudioVolume(itsCurrentPosition);
	}

	public int RefVolumePosition () {
		return itsCurrentPosition;
	}

	public void SavePrefs () {
		if (0 < itsPrefsKey.Length)
			PlayerPrefs.SetInt (itsPrefsKey, itsCurrentPosition);
	}

	void SetAudioVolume (int thePosition) {
		// The curve is exponential: position p gives 100^(p/1000)/100 − 0.01. So 0 maps to 0.01 −
		// 0.01 = 0, 500 maps to 10/100 − 0.01 = 0.09, and 1000 maps to 1 − 0.01 = 0.99. Clamp01
		// keeps the result inside 0 to 1.
		AudioListener.volume = Mathf.Clamp01(Mathf.Pow(100, thePosition * 0.001f) / 100 - 0.01f);
	}
}
