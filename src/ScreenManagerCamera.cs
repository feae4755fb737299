/*
 * Reshapes a camera viewport to keep the standard aspect, pillarboxing or letterboxing it and
 * nesting any custom base rect inside that box. ChangeRect and ChangeAspect each store their input
 * so the other can reapply it.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class ScreenManagerCamera : MonoBehaviour
{
	Camera itsCamera;
	Rect itsCameraRect;
	Rect itsBaseRect;
	float itsAspectScale;

	public virtual void Awake()
	{
		itsCamera      = this.camera;
		itsCameraRect  = itsCamera.rect;
		itsBaseRect    = itsCameraRect;
		itsAspectScale = 1;
	}

	public virtual void ChangeRect(Rect theValue)
	{
		itsBaseRect = theValue;
		ChangeAspect(itsAspectScale);
	}

	public virtual void ChangeAspect(float theScale)
	{
		itsAspectScale = theScale;

		if (itsAspectScale == 1)
			itsCameraRect = itsBaseRect;
		else
		{
			if (itsAspectScale > 1)
			{
				itsCameraRect.y      = 0;
				itsCameraRect.height = 1;
				// A scale of 1.333 gives width 0.75 and x 0.125, centring the picture between side
				// bars.
				itsCameraRect.width  = 1 / itsAspectScale;
				itsCameraRect.x      = (1 - itsCameraRect.width) / 2;
			}
			else
			{
				itsCameraRect.x      = 0;
				itsCameraRect.width  = 1;
				itsCameraRect.height = itsAspectScale;
				itsCameraRect.y      = (1 - itsCameraRect.height) / 2;
			}

			// A base rect that is not the full viewport is mapped into the fitted box as a
			// proportional sub-rectangle.
			if (itsBaseRect != new Rect(0, 0, 1, 1))
			{
				itsCameraRect.x      = itsCameraRect.x      + itsBaseRect.x * itsCameraRect.width;
				itsCameraRect.y      = itsCameraRect.y      + itsBaseRect.y * itsCameraRect.height;
				itsCameraRect.width  = itsCameraRect.width  * itsBaseRect.width;
				itsCameraRect.height = itsCameraRect.height * itsBaseRect.height;
			}
		}

		itsCamera.rect = itsCameraRect;
	}
}
