/*
 * Holds only inspector-set data for one figure's look, comment text and unlock rules. It has no
 * methods, so whatever reads these fields decides how itsDelegate, itsAccessType and itsAccessKey
 * take effect.
 */
using UnityEngine;

/* DarumaFace: だるまの顔について制御する */

[System.Serializable]
public class DarumaFace : MonoBehaviour
{
	//=== Variables ===
	
	//-- 定義々々 --
	public int itsIndex;								// だるまの n 番目
	public string itsName;							// だるまの名前
	public Texture2D	itsIcon;							// だるまのアイコン
	public int itsDelegate;									// 状態を参照する相手。0だと自分参照
	public GameObject itsDarumaObject;					//だるまさんのオブジェクト
	public Color itsFragmentColor;					//だるまの破片の色	50%濃度で表示されますので、再現用です
	public Material[] itsBackgroundPlaneMaterials;		// 背景に敷かれる面のマテリアル
	public string itsComment;						// だるまに表示するコメント（解放の条件や、説明文）
	public Color itsCommentColor;		// だるまのコメントの色
	public int itsAccessType;						//0：最初から見えている。 1:Key付きで見える。 2：Key付きで見えないけど、Keyで変化も見れる 3：誰かがKeyを取得したら見える 4：誰かがKeyを取得したら変化で見える
	public int[] itsAccessKey;						//プレイヤーが取得しているか、見る事のできるアイテムの名前。0が存在していたら、はいるだるまの見た目も「穴あり」で終了
}
