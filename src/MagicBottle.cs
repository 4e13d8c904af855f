/*
 * Tracks a petal meter that, once full, pays for one of two magic items: an extra move or the
 * removal of a chosen flower. AddPetals, scaled by the bottle level's collecting ratio, and
 * LoadData change mCurPetals and call UpdatePercentDisplay. That method sets the target fill and
 * toggles item availability, and Update eases the slider toward the target. OnUseMagicItem spends
 * a full meter: it either flies an effect to the moves text before adding a move, or hands flower
 * selection to RemoveFlowerController. While enabled, the bottle listens for level, bottle-level
 * and lose events through EventMgr.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MagicBottle : MonoBehaviour {
	public const int MaxStackedCount = 3;
	private static MagicBottle mInstance = null;
	public Slider m_MagicBottleProgress = null;
	public GameObject m_MovesTextObj = null;
	private int mCurPetals = 0;
	private int mNeedPetals = 1;
	public ItemIcon m_Item_DeleteFlower = null;
	public ItemIcon m_Item_AddMove = null;
	public RemoveFlowerController m_RemoveFlowerController = null;
	private float mPercentValue = 0f;
	public GameObject m_BottleFullEffect = null;
	public GameObject m_BottleTip = null;
	public GameObject[] m_ItemTipButtons;
	public Text m_BottleLevelText = null;
	/// <summary>
	/// Multiplier on collected petals, taken from the bottle level data. It stays 1 until a
	/// matching level entry is found.
	/// </summary>
	private float mCurLevelRatio = 1f;
	public WatchAdToDoPanel m_FillEnergyPanel;
	
	public int NeedPetals { get { return mNeedPetals; } }
	public int CurPetals { get { return mCurPetals; } }
	
	// Use this for initialization
	void Start () {
		m_BottleTip.SetActive(false);
		m_FillEnergyPanel.gameObject.SetActive(false);

		UpdateBottleLevelText();
	}

	public static Vector3 MagicBottlePos {
		get {
			// Returns zero when no bottle is enabled, so callers get a position instead of a null
			// reference.
			if (mInstance == null) return Vector3.zero;
			return mInstance.transform.position;
		}
	}
	void OnEnable()
	{
		EventMgr.AddEventHandler("LevelChanged", OnLevelChanged);
		EventMgr.AddEventHandler("BottleLevelChanged", UpdateBottleLevelText);
		EventMgr.AddEventHandler("GameLose", OnGameLose);
		m_BottleFullEffect.SetActive(false);

		mInstance = this;
	}
	void OnDisable()
	{
		EventMgr.RemoveEventHandler("LevelChanged", OnLevelChanged);
		EventMgr.RemoveEventHandler("BottleLevelChanged", UpdateBottleLevelText);
		EventMgr.RemoveEventHandler("GameLose", OnGameLose);

		mInstance = null;
	}
	void OnGameLose(object param)
	{
		m_BottleFullEffect.SetActive(false);
	}
	// Update is called once per frame
	void Update () {
		// The slider rises at 1.0 per second and falls twice as fast. The full effect fires on the
		// frame the rising slider reaches 1; after that the value equals the target and this
		// branch stops running.
		if (m_MagicBottleProgress.value != mPercentValue) {
			if (mPercentValue > m_MagicBottleProgress.value) {
				m_MagicBottleProgress.value = Mathf.Min(mPercentValue, m_MagicBottleProgress.value + Time.deltaTime * 1.0f);
				if (m_MagicBottleProgress.value >= 1) {
					GameObject eff = EffectCreator.CreateEffect("BottleFull", MagicBottlePos);
					Destroy(eff, 0.8f);

					m_BottleFullEffect.SetActive(true);
				}
			}
			else {
				m_MagicBottleProgress.value = Mathf.Max(mPercentValue, m_MagicBottleProgress.value - Time.deltaTime * 2.0f);
			}
		}
	}

	void OnLevelChanged(object param = null)
	{
		// Each level sets its own capacity and empties the meter.
		mNeedPetals = GameLogic.mInstance.mCurLevelData.mMaxMagicBallValue;
		mCurPetals = 0;
		UpdatePercentDisplay();
	}

	void UpdatePercentDisplay()
	{
		// Target fill fraction: 7 of 10 petals gives 0.7, which Update then animates toward.
		mPercentValue = (float)mCurPetals / (float)mNeedPetals;

		// At full, both items become usable and the tip buttons hide; below full it is the
		// reverse.
		if (mPercentValue >= 1.0f) {
			m_Item_AddMove.SetAvailable(true);
			m_Item_DeleteFlower.SetAvailable(true);

			foreach (GameObject go in m_ItemTipButtons) {
				go.SetActive(false);
			}
		}
		else {
			m_Item_AddMove.SetAvailable(false);
			m_Item_DeleteFlower.SetAvailable(false);

			foreach (GameObject go in m_ItemTipButtons) {
				go.SetActive(true);
			}
		}
	}

	public void AddPetals( int count)
	{
		// A full meter ignores further petals and plays no sound.
		if (mCurPetals >= mNeedPetals) {
			return;
		}

		// The count is truncated after scaling: 3 petals at ratio 1.2 give (int)3.6 = 3. The sum
		// is capped at mNeedPetals, so need 10, current 8 and count 5 give 10, which triggers the
		// full guide and sound.
		int realCount = (int)(count * mCurLevelRatio);

		mCurPetals = Mathf.Min(mNeedPetals, mCurPetals + realCount);

		UpdatePercentDisplay();

		if (mCurPetals == mNeedPetals) {

			GuideMgr.ShowGuide("Guide_BottleFull");

			SoundMgr.PlaySoundEffect("BottleFull");
		}
		else
		{
			SoundMgr.PlaySoundEffect("BottleFill");
		}
	}

	public void OnUseMagicItem(string itemName)
	{
		// Items work only on a full meter and only while the board is in normal mode, so not
		// during a flower selection.
		if (mCurPetals < mNeedPetals) {
			return;
		}
		if (GameLogic.mInstance.m_Board.OperateMode != Board.EOperateMode.Normal) {
			return;
		}
		// The item name is matched by substring, and "add" is tested first. Adding is refused
		// while a removal selection is open, including the short slide-out before that panel
		// deactivates.
		if (itemName.Contains("add")) {
			if (m_RemoveFlowerController.InProgress == false) {
				mCurPetals = 0;
				m_BottleFullEffect.SetActive(false);
				UpdatePercentDisplay();
				GameObject eff = EffectCreator.CreateEffect("BottleConsume", MagicBottlePos);
				Destroy(eff, 0.8f);
				Vector3 sourcePos = m_Item_AddMove.transform.position;
				sourcePos.z = -50;
				Vector3 destPos = m_MovesTextObj.transform.position;
				destPos.z = -50f;
				// The move is granted only when the flying effect reaches the moves text, through
				// the hit callback.
				StartCoroutine(_AddMoveFlyEffectProcess("ButterflyUp", "FlowerIncreased", sourcePos, destPos, delegate() {
					GameLogic.mInstance.AddMoves(1);
				}));

				AchievementMgr.ActiveAchievement("MagicAddMove");
			}
		}
		else if (itemName.Contains("delete")) {
			// Add-move is blocked while a flower is being chosen; the cancel callback turns it
			// back on.
			m_Item_AddMove.GetComponent<Button>().interactable = false;
			m_RemoveFlowerController.StartDeleteProcess(
				delegate(Flower ball){
					// Confirming with no flower selected spends nothing.
					if (ball != null) {
						mCurPetals = 0;
						m_BottleFullEffect.SetActive(false);
						GameLogic.mInstance.RemoveFlower(ball);
						UpdatePercentDisplay();

						GameObject eff = EffectCreator.CreateEffect("BottleConsume", MagicBottlePos);
						Destroy(eff, 0.8f);

						AchievementMgr.ActiveAchievement("MagicRemoveFlower");
					}
				},
				delegate() {
					m_Item_AddMove.GetComponent<Button>().interactable = true;
				});
		}
	}

	IEnumerator _AddMoveFlyEffectProcess(string flyEffectName, string hitEffectName, Vector3 startPos, Vector3 endPos, System.Action hitAction)
	{
		GameObject eff = EffectCreator.CreateEffect(flyEffectName, startPos);
		// If the fly effect cannot be created, the coroutine ends here and hitAction never runs,
		// so no move is added.
		if (eff == null) {
			Debug.LogError("Create effect failed:" + flyEffectName);
			yield break;
		}
		eff.transform.position = startPos;

		//Fly
		Vector3 pos = startPos;
		// Speed starts at 0.1 and grows by 10 per second, so the effect accelerates toward its
		// target.
		float flySpeed = 0.1f;
		Vector3 dir = Vector3.zero, newdir = Vector3.zero;
		while (true) {
			dir = endPos - pos;
			pos += dir.normalized * Time.deltaTime * flySpeed;
			newdir = endPos - pos;
			// Once a step passes endPos, the remaining direction flips, the dot product turns
			// non-positive, and the position snaps to the end. If start and end are equal, the
			// loop stops at once.
			if (Vector3.Dot(dir, newdir) <= 0) {
				pos = endPos;
				break;
			}
			eff.transform.position = pos;
			flySpeed += 10 * Time.deltaTime;
			yield return null;
		}

		eff.transform.position = endPos;
		Destroy(eff, Random.Range (0.1f, 0.3f) );

		//Hit the bottle
		GameObject hitEff = EffectCreator.CreateEffect(hitEffectName);
		hitEff.transform.position = endPos;
		Destroy(hitEff, 0.5f);
		
		if (hitAction != null) {
			hitAction();
		}
	}

	/// <summary>
	/// Restores saved counts exactly as given, with no scaling or capping.
	/// </summary>
	public void LoadData( int needPetals, int curPetals)
	{
		mCurPetals = curPetals;
		mNeedPetals = needPetals;
		UpdatePercentDisplay();
	}

	public static bool IsFull
	{
		get {
			if (mInstance != null) { 
				return mInstance.mCurPetals >= mInstance.mNeedPetals;
			}
			return false;
		}
	}

	public void ShowBottleTip()
	{
		if (m_BottleTip.activeInHierarchy) {
			m_BottleTip.SetActive(false);
			// Closing the tip early cancels the pending HideBottleTip. CancelInvoke stops every
			// Invoke on this component.
			CancelInvoke();
		} else {
			m_BottleTip.SetActive(true);
			Invoke("HideBottleTip", 4.0f);
		}
	}

	void HideBottleTip()
	{
		m_BottleTip.SetActive(false);
	}

	void UpdateBottleLevelText(object param = null)
	{
		int bottleLevel = GlobalData.MagicBottleLevel;
		string levelText = "Lv." + bottleLevel;
		// With no data for the level, the text reads only "Lv." plus the level, and mCurLevelRatio
		// keeps its previous value.
		if (StaticData.StaticDataMgr.mInstance.mBottleLevelDataMap.ContainsKey( (ushort)bottleLevel)){
			StaticData.Data.BottleLevelData levelData = StaticData.StaticDataMgr.mInstance.mBottleLevelDataMap[(ushort)bottleLevel];
			this.mCurLevelRatio = levelData.mCollectingRatio;
			// Shows the bonus above 1: ratio 1.25 at level 3 displays "Lv.3(+25%)". The +0.1 stops
			// float error, such as 1.15 − 1 giving 0.14999, from truncating to 14.
			float ratio = levelData.mCollectingRatio - 1.0f;
			string percentText = ((int)(ratio * 100 + 0.1f)).ToString() + "%";

			levelText += "(+" + percentText + ")";
		}

		this.m_BottleLevelText.text = levelText;
	}

	public void OnFillEnergyBtn()
	{
		//If showing already, ignore
		if (m_FillEnergyPanel.gameObject.activeInHierarchy) {
			return;
		}

		m_FillEnergyPanel.Show( delegate(){ 
			//Watch ad successfully
			EventMgr.FireEvent("AdFillBottle"); 

			// With a ratio of at least 1 this fills a meter that is not yet full, because the
			// scaled count is capped at NeedPetals.
			AddPetals(NeedPetals);

		}, null);
	}
}
