/*
 * Switches the material on child renderer "Daruma58C" by polling the object's world z every 0.1
 * seconds. It shows itsMaterialOn once z has dropped below 50 and a short random delay has passed.
 * It shows itsMaterialOff again when z returns to 50 or more.
 */
using UnityEngine;
using System.Collections;

/* Daruma58Action: だるま58 (地中だるま) のアクションを制御する */

[System.Serializable]
public class Daruma58Action : MonoBehaviour
{
	public Material itsMaterialOn;
	public Material itsMaterialOff;
	
	private Transform itsTransform;
	private Renderer itsInside;
	
	//=== Methods ===
	
	public virtual void Awake()
	{
		itsTransform = transform;
		itsInside = itsTransform.Find("Daruma58C").renderer;
	}
	
	public virtual IEnumerator Start()
	{
		itsInside.material = itsMaterialOff;
		
		yield return new WaitForSeconds(Random.Range(0.1f,0.2f));
		
		while (true) {
			while (50 < itsTransform.position.z) {
				yield return new WaitForSeconds(0.1f);
			}
			
			// z is not checked again after this wait, so if it rose back during the delay, the
			// lamp turns on and then off in the same frame.
			yield return new WaitForSeconds(Random.Range(0.35f,0.65f));
			
			itsInside.material = itsMaterialOn;

			while (itsTransform.position.z < 50) {
				yield return new WaitForSeconds(0.1f);
			}
			
			itsInside.material = itsMaterialOff;
		}
	}
}
