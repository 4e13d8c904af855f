/*
 * Queues in-game tips and shows them one at a time, on one of three panels chosen by the tip's
 * kind. The static Add methods build a TextOnlyTip, TextIconTip or ProgressTip and append it to
 * m_TipQueue, resolving an icon by name from m_NamedIcons where needed. Each frame Update waits
 * until no panel is active, then removes the oldest tip and hands it to the panel matching its
 * mType. A panel deactivates itself once its tip has gone away, and that is what lets the next
 * queued tip through.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// mType picks the panel that GameTipMgr.Update routes the tip to. mFinishAction may be null; the
/// panel invokes it after the tip leaves.
/// </summary>
public abstract class TipBase
{
	public ETipType mType;
	public Action mFinishAction;

	public TipBase(ETipType type, Action finishAction)
	{
		mType = type;
		mFinishAction = finishAction;
	}
}

public class TextOnlyTip : TipBase
{
	public string mTitle = string.Empty;
	public string mText = string.Empty;

	public TextOnlyTip(string title, string text, Action finishAction) : base(ETipType.TextOnly, finishAction)
	{
		mTitle = title;
		mText = text;
	}
}

public class TextIconTip : TipBase
{
	public string mTitle = string.Empty;
	public string mText = string.Empty;
	public Sprite mIconSprite = null;

	public TextIconTip(string title, string text, Sprite iconSprite, Action finishAction) : base(ETipType.TextIcon, finishAction)
	{
		mTitle = title;
		mText = text;
		mIconSprite = iconSprite;
	}
}

public class ProgressTip : TipBase
{
	public string mTitle = string.Empty;
	public Sprite mIconSprite = null;
	/// <summary>
	/// Slider values: the progress panel sets mFromPercent first and then grows the slider toward
	/// mToPercent.
	/// </summary>
	public float mFromPercent = 0;
	public float mToPercent = 0;

	public ProgressTip(string title, float fromPercent, float toPercent, Sprite iconSprite, Action finishAction) : base(ETipType.Progress, finishAction)
	{
		mTitle = title;
		mIconSprite = iconSprite;
		mFromPercent = fromPercent;
		mToPercent = toPercent;
	}
}

public class GameTipMgr : MonoBehaviour {
	[Serializable]
	public class NamedIcon
	{
		public string m_Name;
		public Sprite m_Icon;
	}
	public NamedIcon[] m_NamedIcons;
	public TipPanelBase m_TextOnlyTipPanel;
	public TipPanelBase m_TextIconTipPanel;
	public TipPanelBase m_ProgressTipPanel;
	/// <summary>
	/// Set in Start and never cleared, so every static Add call before Start returns without
	/// queuing anything.
	/// </summary>
	private static GameTipMgr mInstance = null;
	/// <summary>
	/// First in, first out: the Add methods append and Update removes index 0.
	/// </summary>
	public List<TipBase> m_TipQueue = new List<TipBase>();

	// Use this for initialization
	void Start () {
		mInstance = this;
		if (m_TextOnlyTipPanel != null) {
			m_TextOnlyTipPanel.gameObject.SetActive(false);
		}
		if (m_TextIconTipPanel != null) {
			m_TextIconTipPanel.gameObject.SetActive(false);
		}
		if (m_ProgressTipPanel != null) {
			m_ProgressTipPanel.gameObject.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update () {
		if (m_TipQueue.Count == 0) {
			return;
		}
		// Only one tip is on screen at a time, so any active panel makes the queue wait.
		if (m_TextOnlyTipPanel.gameObject.activeInHierarchy) {
			return;
		}
		if (m_TextIconTipPanel.gameObject.activeInHierarchy) {
			return;
		}
		if (m_ProgressTipPanel.gameObject.activeInHierarchy) {
			return;
		}

		TipBase firstTip = m_TipQueue [0];
		m_TipQueue.RemoveAt (0);

		// The panel is activated before SetTip because its OnEnable resets its position, and
		// SetTip starts coroutines, which Unity does not run on an inactive object.
		switch (firstTip.mType) {
		case ETipType.TextOnly:
			m_TextOnlyTipPanel.gameObject.SetActive(true);
			m_TextOnlyTipPanel.SetTip(firstTip);
			break;
		case ETipType.TextIcon:
			m_TextIconTipPanel.gameObject.SetActive(true);
			m_TextIconTipPanel.SetTip(firstTip);
			break;
		case ETipType.Progress:
			m_ProgressTipPanel.gameObject.SetActive(true);
			m_ProgressTipPanel.SetTip(firstTip);
			break;
		}
	}

	public static void AddTextTip(string title, string text, Action finishAction = null)
	{
		if (mInstance == null) {
			return;
		}

		TextOnlyTip tip = new TextOnlyTip (title, text, finishAction);
		mInstance.m_TipQueue.Add (tip);
	}

	public static void AddTextIconTip(string title, string text, string iconName, Action finishAction = null)
	{
		if (mInstance == null) {
			return;
		}

		//Find named icon
		Sprite icon = null;
		// The first entry whose name exactly equals iconName wins. With no match, icon stays null
		// and an error is logged, but the tip is still queued without a sprite.
		foreach (NamedIcon namedIcon in mInstance.m_NamedIcons) {
			if( namedIcon.m_Name.Equals(iconName) ){
				icon = namedIcon.m_Icon;
				break;
			}
		}

		if (icon == null) {
			Debug.LogError("GameTipMgr.AddTextIconTip : Didfn't find named icon :" + iconName);
		}

		TextIconTip tip = new TextIconTip (title, text, icon, finishAction);
		mInstance.m_TipQueue.Add (tip);
	}

	/// <summary>
	/// Overload for callers that already hold the sprite, so there is no lookup and no logging.
	/// </summary>
	public static void AddTextIconTip(string title, string text, Sprite icon, Action finishAction = null)
	{
		if (mInstance == null) {
			return;
		}
		
		TextIconTip tip = new TextIconTip (title, text, icon, finishAction);
		mInstance.m_TipQueue.Add (tip);
	}

	public static void AddProgressTip(string title, float fromPercent, float toPercent, string iconName, Action finishAction = null)
	{
		if (mInstance == null) {
			return;
		}
		
		//Find named icon
		Sprite icon = null;
		// Same first-exact-match lookup as AddTextIconTip. A missing name still queues the tip
		// with a null icon.
		foreach (NamedIcon namedIcon in mInstance.m_NamedIcons) {
			if( namedIcon.m_Name.Equals(iconName) ){
				icon = namedIcon.m_Icon;
				break;
			}
		}
		
		if (icon == null) {
			Debug.LogError("GameTipMgr.AddProgressTip : Didfn't find named icon :" + iconName);
		}
		
		ProgressTip tip = new ProgressTip (title, fromPercent, toPercent, icon, finishAction);
		mInstance.m_TipQueue.Add (tip);
	}
}
