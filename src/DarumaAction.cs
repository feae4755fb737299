/*
 * Each figure sits in a parent GameCellAction cell and has a direction: -1 means off the board,
 * parked at local z 100, 0 faces the centre cell, and 1 to 5 go around it. Clicking a figure
 * facing 0 takes it off the board and turns its six neighbours through the cell's RefNeighbor and
 * their TurnRight or TurnLeft. Animated turns spin in Update while itsPhase is 3 or 4, and
 * AnimationSequence ends the spin and clears the cell's busy flag. SetInitStatus must run between
 * Awake and Start, because Start applies its values.
 */
using UnityEngine;
using System.Collections;

/* DarumaAction: だるまのグローバルな振る舞いを定義する */

[System.Serializable]
public class DarumaAction : MonoBehaviour
{
	//=== Variables ===
	
	// Designer related properties
	
	public GameObject itsShadowPlane;
	
	// Internal variables
	
	private Transform itsTransform;
	private Renderer[] itsRenderers;
	private Collider itsCollider;
	private GameCellAction itsOwner;
	private Transform itsShadowTransform;
	private Renderer itsShadowRenderer;
	
	private int itsDirection;
	private int itsAppearanceLevel;
	
	/// <summary>
	/// Awake's defaults stay in force if SetInitStatus is not called before Start.
	/// </summary>
	private int itsInitDirection;	// 初期も状態: -1 ... 領域外、0、 1～5 ... 領域内 (と言う意味だが、、、)
	private int itsInitAppearanceLevel;	// 初期だるまの見た目: 0 ... 無表示、 1 ... 占有表示、 2 ... 完全表示
	
	/// <summary>
	/// Phase 4 spins at +360 degrees per second about z, phase 3 at -360; direction and turn
	/// requests are ignored unless the phase is 1.
	/// </summary>
	private int itsPhase;	// 0 ... 無効、 1 ... 待機中、 3, 4 ... 回転中
	
	//=== Methods ===
	
	public virtual void Awake()
	{
		itsTransform = transform;
		
		// A renderer on this object is switched alone; otherwise all child renderers, including
		// inactive ones, are switched together.
		if (renderer) {
			itsRenderers = new Renderer[1];
			itsRenderers[0] = renderer;
		} else {
			itsRenderers = GetComponentsInChildren<Renderer>(true);
		}
		
		itsCollider = collider;
		
		// 初期状態を決める
		itsInitDirection = -1;
		itsInitAppearanceLevel = 0;
		
		itsPhase = 0;
		
	}
	
	public virtual void Start()
	{
		itsOwner = itsTransform.parent.GetComponent<GameCellAction>();	// 親のCellを保持する
		
		itsTransform.localPosition = Vector3.forward * 100;
		itsTransform.localRotation = Quaternion.identity;
		
		// The shadow is a child so it moves and turns with the figure; PlaceShadow keeps its
		// offset fixed in world space, so it always falls the same way.
		itsShadowTransform = ((GameObject)Instantiate(itsShadowPlane, itsTransform.position, Quaternion.identity)).transform;
		itsShadowTransform.parent = itsTransform;
		PlaceShadow();
		
		itsShadowRenderer = itsShadowTransform.renderer;
		
		// These differ from most initial values, so the change guards in SetDirection and
		// SetAppearanceLevel let those values apply.
		itsDirection = -1;
		itsAppearanceLevel = 0;
		
		itsPhase = 1;
		
		SetDirection(itsInitDirection, false);
		SetAppearanceLevel(itsInitAppearanceLevel);
	}
	
	public virtual void Update()
	{
		if (2 < itsPhase) {
			if (3 < itsPhase) {
				itsTransform.Rotate(Vector3.forward * 360 * Time.deltaTime);
			} else {
				itsTransform.Rotate(Vector3.forward * -360 * Time.deltaTime);
			}
			
			PlaceShadow();
		}
	}
	
	public virtual void OnMouseDown()
	{
		// A click only advances the cell's history when the figure actually left the board.
		if (CellOut(true)) {
			itsOwner.HistoryStep();	// クリックで経過時間表示の進行
		}
	}
	
	public virtual bool CellOut(bool theAnimationMode)	// 領域外側へクリック
	{
		bool result = false;
		
		if (itsPhase==1 && itsDirection==0) {
			SetDirection(-1, theAnimationMode);
			
			// 近隣のだるまを動かす
			GameCellAction cell;
			
			// Neighbours 0-2 turn right and 3-5 turn left; CellIn does the reverse, so taking a
			// figure out and putting it back restores every neighbour.
			cell = itsOwner.RefNeighbor(0);
			if (cell) cell.RefDarumaAction().TurnRight(theAnimationMode);
			cell = itsOwner.RefNeighbor(1);
			if (cell) cell.RefDarumaAction().TurnRight(theAnimationMode);
			cell = itsOwner.RefNeighbor(2);
			if (cell) cell.RefDarumaAction().TurnRight(theAnimationMode);
			cell = itsOwner.RefNeighbor(3);
			if (cell) cell.RefDarumaAction().TurnLeft(theAnimationMode);
			cell = itsOwner.RefNeighbor(4);
			if (cell) cell.RefDarumaAction().TurnLeft(theAnimationMode);
			cell = itsOwner.RefNeighbor(5);
			if (cell) cell.RefDarumaAction().TurnLeft(theAnimationMode);
			
			if (theAnimationMode) itsOwner.DarumaEffect();	// 領域外に出すとだるまエフェクト
			
			result = true;
		}
		
		return result;
	}
	
	public virtual bool CellIn()	// だるまをクリックして領域内戻し
	{
		bool result = false;
		
		if (itsPhase==1 && itsDirection== -1) {
			SetDirection(0, false);
			
			// 近隣のだるまを動かす
			GameCellAction cell;
			
			cell = itsOwner.RefNeighbor(0);
			if (cell) cell.RefDarumaAction().TurnLeft(false);
			cell = itsOwner.RefNeighbor(1);
			if (cell) cell.RefDarumaAction().TurnLeft(false);
			cell = itsOwner.RefNeighbor(2);
			if (cell) cell.RefDarumaAction().TurnLeft(false);
			cell = itsOwner.RefNeighbor(3);
			if (cell) cell.RefDarumaAction().TurnRight(false);
			cell = itsOwner.RefNeighbor(4);
			if (cell) cell.RefDarumaAction().TurnRight(false);
			cell = itsOwner.RefNeighbor(5);
			if (cell) cell.RefDarumaAction().TurnRight(false);
			
			result = true;
		}
		
		return result;
	}
	
	/*
		theDirection:
		  -1		領域外
		  0		中心マス
		  1-5	数値の大きくなる方向へ向けて回転する周辺マス
	*/
	
	public virtual void SetDirection(int theDirection, bool theAnimationMode)
	{
		// Requests made during a spin, or for the current direction, are dropped.
		if (itsPhase==1 && theDirection!=itsDirection) {
			if (theDirection<0) {
				itsTransform.localPosition = Vector3.forward * 100;
				itsTransform.localRotation = Quaternion.identity;
				PlaceShadow();
				itsDirection = -1;
				
				if (theAnimationMode) {
					itsOwner.SetBusy(true);
					// WaitingSequence clears the busy flag after 0.2 seconds.
					StartCoroutine(WaitingSequence());
				}
			} else {
				// A figure coming onto the board is first placed at direction 0, so the turn below
				// starts from 0.
				if (itsDirection<0) {
					itsTransform.localPosition = Vector3.zero;
					itsTransform.localRotation = Quaternion.identity;
					PlaceShadow();
					itsDirection = 0;
				}
				
				if (theAnimationMode) {
					itsOwner.SetBusy(true);
					// A positive difference spins right and the rest spin left, the short way. It is
					// zero only when an off-board figure is placed at 0. For example, 0 to 2 gives
					// (2+9)%6-3 = 2, so phase 3, and 0 to 5 gives -1, so phase 4.
					if (0 < ((theDirection - itsDirection + 9) % 6 - 3)) {
						itsPhase = 3;
					} else {
						itsPhase = 4;
					}

					itsDirection = theDirection;
					StartCoroutine(AnimationSequence());
				} else {
					itsDirection = theDirection;
					SetRotation();
				}
			}
		}
	}
	
	private void SetRotation()
	{
		Vector3 angles = itsTransform.localEulerAngles;
		// For example, direction 2 gives z -120, which is stored as 240.
		angles.z = -60*itsDirection;
		itsTransform.localEulerAngles = angles;
		PlaceShadow();	// 影は常に上方に配置する
	}
	
	private void PlaceShadow()
	{
		itsShadowTransform.position = itsTransform.position + new Vector3(0.05f, -0.05f, 1);
		itsShadowTransform.localRotation = Quaternion.identity;
	}
	
	private IEnumerator WaitingSequence()
	{
		yield return new WaitForSeconds(0.2f);	// 待機して領域外に表示
	
		itsPhase = 1;
		itsOwner.SetBusy(false);
	}
	
	private IEnumerator AnimationSequence()
	{
		int theTargetRegion;
		int theCurrentRegion;
		
		// Either spin stops on the first frame its angle passes the new rest angle. For TurnRight
		// 1 to 2, z falls from 300, and at 239 the sector is (11-3)%6 = 2. For TurnLeft 2 to 1, z
		// rises from 240, and at 300 the sector is (11-5)%6 = 0.
		theTargetRegion = (3<itsPhase) ? (itsDirection+5) % 6 : itsDirection;
		
		// Update keeps spinning during this wait, about 54 degrees, before any sector is checked.
		yield return new WaitForSeconds(0.15f);	// すぐに飛び出すと大変なので、若干待機する
		
		while (2 < itsPhase) {
			theCurrentRegion = (11-Mathf.FloorToInt((Mathf.Repeat(itsTransform.localEulerAngles.z + 360, 360) / 60.0f))) % 6;
			
			if (theCurrentRegion==theTargetRegion) {
				itsPhase = 1;
				
				// Snaps the overshoot back to exactly -60 times the direction.
				SetRotation();
				itsOwner.SetBusy(false);
			}
			
			yield return null;
		}
	}
	
	public virtual void TurnRight(bool theAnimationMode)	// 外部から右回転指示を受け取る
	{
		// Off-board figures ignore turns; the direction wraps from 5 to 0 here and from 0 to 5 in
		// TurnLeft.
		if (itsPhase==1 && 0<=itsDirection) {
			itsDirection = (itsDirection<5) ? itsDirection + 1 : 0;	// 0は中心マスの方向
			
			if (theAnimationMode == true) {
				itsOwner.SetBusy(true);
				itsPhase = 3;
				StartCoroutine(AnimationSequence());
			} else {
				SetRotation();
			}
		}
	}
	
	public virtual void TurnLeft(bool theAnimationMode)	// 外部から左回転指示を受け取る
	{
		if (itsPhase==1 && 0<=itsDirection) {
			itsDirection = (0<itsDirection) ? itsDirection - 1 : 5;	// 0は中心マスの方向
			
			if (theAnimationMode == true) {
				itsOwner.SetBusy(true);
				itsPhase = 4;
				StartCoroutine(AnimationSequence());
			} else {
				SetRotation();
			}
		}
	}
	
	public virtual void SetAppearanceLevel(int theLevel)
	{
		// Each case changes only what differs from the current level; for example, going from 2 to
		// 1 only disables the collider and leaves renderers on.
		if (theLevel!=itsAppearanceLevel) {
			switch (theLevel) {
				case 2:	// 見えるし、クリックできる
					itsCollider.enabled = true;
					if (itsAppearanceLevel<1) {
						RendererSwitch(true);
						itsShadowRenderer.enabled = true;
					}
					break;
				
				case 1:	// 見えるけど、クリックはできない
					if (1<itsAppearanceLevel) {
						itsCollider.enabled = false;
					} else {
						RendererSwitch(true);
						itsShadowRenderer.enabled = true;
					}
					break;
				
				case 0:	// 見えないし、クリックもできない
					RendererSwitch(false);
					itsShadowRenderer.enabled = false;
					if (1<itsAppearanceLevel) itsCollider.enabled = false;
					break;
			}
			
			itsAppearanceLevel = theLevel;
		}
	}
	
	private void RendererSwitch(bool theValue)
	{
		foreach (Renderer theRenderer in itsRenderers) {
			theRenderer.enabled = theValue;
		}
	}
	
	public virtual void SetInitStatus(int theDirection, int theAppearanceLevel)
	{
		itsInitDirection = theDirection;
		itsInitAppearanceLevel = theAppearanceLevel;
	}
	
	public virtual int RefDirection()
	{
		return itsDirection;
	}
	
	public virtual int RefAppearanceLevel()
	{
		return itsAppearanceLevel;
	}
}
