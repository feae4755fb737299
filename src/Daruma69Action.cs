/*
 * Drives child hands "Daruma69B" and "Daruma69C" from the system clock once a second while
 * isActive is true. When isActive turns false, the hands are set to 10:10 and stay there until it
 * turns true again, checked each second.
 */
using UnityEngine;
using System.Collections;
using System;

/* Daruma69Action: だるま69 (時計だるま) のアクションを制御する */

[System.Serializable]
public class Daruma69Action : MonoBehaviour
{
	public bool isActive;	// 時間に連動して動くかどうか
	
	private Transform itsHourHand;
	private Transform itsMinuteHand;
	
	//=== Methods ===
	
	public virtual void Awake()
	{
		Transform tr;
		tr = transform;
		
		itsHourHand = tr.Find("Daruma69B");
		itsMinuteHand = tr.Find("Daruma69C");
	}
	
	public virtual IEnumerator Start()
	{
		DateTime theDate;
		int theHour;
		int theMinute;
		int theSecond;
		
		while (true) {
			while (isActive) {
				theDate = DateTime.Now;
				theHour = theDate.Hour;
				theMinute = theDate.Minute;
				theSecond = theDate.Second;
				
				MoveHand(theHour, theMinute, theSecond);
				
				yield return new WaitForSeconds(1);
			}
			
			// 10:10に戻す
			MoveHand(10, 10, 0);
			
			while (!isActive) {
				yield return new WaitForSeconds(1);
			}
		}
	}
	
	private void MoveHand(int theHour, int theMinute, int theSecond)
	{
		float theTimeConvert;
		float theMinuteConvert;
		
		// Hour angle is -30 degrees per hour including fractional minutes, and minute angle is -6
		// degrees per minute including seconds. For example, 15:30:00 gives a minute value of 30
		// and an hour value of 15.5, so -180 for the minute hand and -465 for the hour hand, the
		// same pose as -105.
		theMinuteConvert = theSecond/60.0f + theMinute;
		
		theTimeConvert = theMinuteConvert / 60.0f + theHour;

		float angle;
		
		angle = -30.0f * theTimeConvert;
		Vector3 angles = itsHourHand.localEulerAngles;
		angles.z = angle;
		itsHourHand.localEulerAngles = angles;
		
		
		angle = -6.0f * theMinuteConvert;
		angles = itsMinuteHand.localEulerAngles;
		angles.z = angle;
		itsMinuteHand.localEulerAngles = angles;
		
	}
}
