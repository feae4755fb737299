/*
 * Fits content authored for a fixed standard resolution to the real screen. A polling coroutine
 * watches the screen size. On a change, it passes the ratio of current to standard aspect to every
 * ScreenManagerCamera. It then recomputes the static scale, offset and view fraction, and pushes a
 * new GUI matrix to every ScreenManagerGui. The static GetGuiMatrix reads whatever the latest
 * SetupAspect stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class ScreenManager : MonoBehaviour
{
	public int itsStandardWidth;
	public int itsStandardHeight;

	static float itsGuiScale;
	static Vector2 itsGuiOffset;
	static Vector2 itsGuiView;
	static Vector2 itsStandardSize;
	static Vector2 itsCurrentSize;

	Camera itsCamera;
	int itsCurrentWidth;
	int itsCurrentHeight;
	float itsCurrentAspect;
	float itsStandardAspect;

	public virtual void Awake()
	{
		itsCamera = this.camera;
		// Seeding the current size with the standard one makes the first poll in Start detect any
		// real screen difference and run a full refresh.
		itsCurrentWidth = itsStandardWidth;
		itsCurrentHeight = itsStandardHeight;

		// Both aspects use the same constant factor, so only their ratio and equality matter.
		itsCurrentAspect = 90f * itsCurrentWidth / itsCurrentHeight;
		itsStandardAspect = itsCurrentAspect;

		SetupAspect();
	}

	public virtual IEnumerator Start()
	{
		ScreenManagerCamera[] theScreenManagerCameras = null;

		ScreenManagerGui[] theScreenManagerGuis = null;

		while (true)
		{
			if (itsCurrentWidth != Screen.width || itsCurrentHeight != Screen.height)
			{
				itsCurrentWidth = Screen.width;
				itsCurrentHeight = Screen.height;
				itsCurrentAspect = 90f * itsCurrentWidth / itsCurrentHeight;

				theScreenManagerCameras = (ScreenManagerCamera[])FindObjectsOfType(typeof(ScreenManagerCamera));

				if (theScreenManagerCameras != null)
					foreach (ScreenManagerCamera theScreenManagerCamera in theScreenManagerCameras)
						theScreenManagerCamera.ChangeAspect(itsCurrentAspect / itsStandardAspect);

				SetupAspect();

				theScreenManagerGuis = (ScreenManagerGui[])FindObjectsOfType(typeof(ScreenManagerGui));

				if (theScreenManagerGuis != null)
					foreach (ScreenManagerGui theScreenManagerGui in theScreenManagerGuis)
						theScreenManagerGui.ChangeMatrix(GetGuiMatrix(Vector2.zero, 1, 0));
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	void SetupAspect()
	{
		float theAspect;

	    itsStandardSize = new Vector2(itsStandardWidth, itsStandardHeight);
	    itsCurrentSize = new Vector2(itsCurrentWidth, itsCurrentHeight);

		// A matching aspect needs no bars, so the attached camera is switched off and the GUI
		// scales by width alone.
		if (itsStandardAspect == itsCurrentAspect)
		{
			if (itsCamera)
				itsCamera.enabled = false;

		    itsGuiScale  = 1f * itsCurrentWidth / itsStandardWidth;
			itsGuiOffset = Vector2.zero;
			itsGuiView   = Vector2.one;
		}
		else
		{
			if (itsCamera)
				itsCamera.enabled = true;

			// The screen is wider than the standard, so height is fitted and content is centred
			// horizontally; standard 800x600 on 1600x900 gives scale 1.5, theAspect 0.75, offset
			// (0.125, 0) and view (0.75, 1).
			if (itsStandardAspect < itsCurrentAspect)
			{
                itsGuiScale   = 1f * itsCurrentHeight / itsStandardHeight;
				theAspect     = itsStandardWidth  * itsGuiScale / itsCurrentWidth;
				itsGuiOffset  = new Vector2((1 - theAspect) / 2, 0);
				itsGuiView    = new Vector2(theAspect,           1);
			}
			else
			{
                itsGuiScale   = 1f * itsCurrentWidth / itsStandardWidth;
				theAspect     = itsStandardHeight * itsGuiScale / itsCurrentHeight;
				itsGuiOffset  = new Vector2(0, (1 - theAspect) / 2);
				itsGuiView    = new Vector2(1, theAspect);
			}
		}
	}

	public static Matrix4x4 GetGuiMatrix(Vector2 thePosition, float theSize, float theAngle)
	{
		Vector3    theTranslation;
		Quaternion theRotation;
		Vector3    theScale;

		// A zero scale, the static default before any SetupAspect, falls back to stretching each
		// axis separately with no offset.
		if (0 < itsGuiScale)
		{
			// thePosition is a fraction of the standard area; view and offset place it within the
			// fitted region, and multiplying by the current size turns it into pixels.
			theTranslation = Vector3.Scale(itsCurrentSize,    itsGuiOffset + Vector2.Scale(thePosition, itsGuiView));
			theRotation    = Quaternion.Euler(0, 0, theAngle);
			theScale       = new Vector3(itsGuiScale, itsGuiScale, 1) * theSize;
		}
		else
		{
			theTranslation = Vector3.zero;
			theRotation    = Quaternion.Euler(0, 0, theAngle);
			theScale       = new Vector3(1f * Screen.width / itsStandardSize.x, 1f * Screen.height / itsStandardSize.y, 1) * theSize;

		}

		return Matrix4x4.TRS(theTranslation, theRotation, theScale);
	}
}
