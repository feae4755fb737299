/*
 * Forwards the GUI matrix to any ChangeGuiMatrix method on this object's components, without error
 * if none exists.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class ScreenManagerGui : MonoBehaviour
{
	public virtual void ChangeMatrix(Matrix4x4 theGuiMatrix)
	{
		SendMessage("ChangeGuiMatrix", theGuiMatrix, SendMessageOptions.DontRequireReceiver);
	}
}
