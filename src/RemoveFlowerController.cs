/*
 * Runs the confirm-or-cancel step for removing a single flower. StartDeleteProcess stores the
 * callbacks, switches the board to single-select mode and slides the OK/Cancel panel up. Selection
 * events from the board enable OK only for a non-null flower. Either button runs its callback and
 * then Hide, which slides the panel down, restores normal mode and deactivates the panel 0.2 s
 * later.
 */
using UnityEngine;
using UnityEngine.UI;

public class RemoveFlowerController : MonoBehaviour {
	public GameObject m_OkCancelPanel = null;
	public Board m_Board = null;
	private System.Action<Flower> mOkAction = null;
	private System.Action mCancelAction = null;
	private Vector3 mOkCancelPanelInitPos = Vector3.zero;
	public Button m_OkButton = null;

	[HideInInspector]
	public Flower mCurSelection = null;

	public bool InProgress
	{
		// Stays true through the 0.2 s slide-out, until the delayed deactivation.
		get { return m_OkCancelPanel.activeInHierarchy; }
	}

	// Use this for initialization
	void Start () {
		Hide();
	}

	void OnEnable()
	{
		EventMgr.AddEventHandler("SingleSelectionChanged", OnSingleSelectionChanged);
	}

	void OnDisable()
	{
		EventMgr.RemoveEventHandler("SingleSelectionChanged", OnSingleSelectionChanged);
	}

	public void StartDeleteProcess(System.Action<Flower> okAction, System.Action cancelAction)
	{
		mCancelAction = cancelAction;
		mOkAction = okAction;
		m_OkButton.interactable = false;
		m_Board.OperateMode = Board.EOperateMode.SingleSelect;
		mCurSelection = null;
		ShowOkCancelPanel();
	}

	void ShowOkCancelPanel()
	{
		// Turning the panel off and then on re-runs its enable callbacks, even if it was already
		// showing.
		m_OkCancelPanel.SetActive(false);
		m_OkCancelPanel.SetActive(true);
		// Zero means the position is not cached yet. The first read, normally from Hide in Start,
		// fixes the rest position that both slides are measured from.
		if (mOkCancelPanelInitPos == Vector3.zero) {
			mOkCancelPanelInitPos = m_OkCancelPanel.transform.position;
		}

		m_OkCancelPanel.transform.position = mOkCancelPanelInitPos + new Vector3(0, -20f, 0);
		iTween.MoveTo(m_OkCancelPanel, mOkCancelPanelInitPos, 0.3f);
	}

	void OnSingleSelectionChanged(object param)
	{
		mCurSelection = (Flower)param;
		m_OkButton.interactable = (mCurSelection != null);
	}

	public void Hide()
	{
		if (mOkCancelPanelInitPos == Vector3.zero) {
			mOkCancelPanelInitPos = m_OkCancelPanel.transform.position;
		}

		Vector3 toPos = mOkCancelPanelInitPos + new Vector3(0, -20f, 0);
		iTween.MoveTo(m_OkCancelPanel, toPos, 0.2f);

		m_Board.OperateMode = Board.EOperateMode.Normal;
		EventMgr.DelayAction( delegate() {
			m_OkCancelPanel.SetActive(false);
		}, 0.2f);
	}

	public void OnCancelBtn()
	{
		if (mCancelAction != null) {
			mCancelAction();
		}
		Hide();
	}

	public void OnOkBtn()
	{
		if (mOkAction != null) {
			// Passes the current selection, which a later board event may have set back to null.
			mOkAction(mCurSelection);
		}

		Hide ();
	}
	
}
