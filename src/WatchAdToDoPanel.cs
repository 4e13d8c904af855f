using UnityEngine;
using UnityEngine.UI;

public class WatchAdToDoPanel : MonoBehaviour {

	public Button m_WatchAdBtn;
	public GameObject m_AdLoadFailedText;
	public Animation m_AdBtnGlowAnim;
	#if !USE_ADMOB
	public GameObject m_FakeAdBoard;
	public Text m_FakeAdText;
	#endif

	private System.Action mWatchAdAction;
	private System.Action mCancelAction;

	// Use this for initialization
	void Start () {
		#if !USE_ADMOB
		m_FakeAdText.gameObject.SetActive(false);
		#endif
	}

	void OnEnable()
	{
		m_WatchAdBtn.interactable = true;
		m_AdLoadFailedText.SetActive(false);
		InvokeRepeating("UpdateAdButtonState", 0.8f, 0.5f);
	}

	public void Show(System.Action watchAdAction, System.Action cancelAction)
	{
		gameObject.SetActive(true);
		m_AdBtnGlowAnim.gameObject.SetActive(true);

		mWatchAdAction = watchAdAction;
		mCancelAction = cancelAction;

		#if !USE_ADMOB
		m_FakeAdText.gameObject.SetActive(false);
		m_FakeAdBoard.SetActive(true);
		#endif
	}

	void UpdateAdButtonState()
	{
		if (AdManager.IsAwardedAdValid()) {
			m_WatchAdBtn.interactable = true;
			m_AdLoadFailedText.SetActive(false);
			m_AdBtnGlowAnim.Play("AdBtnGlow");
		}
		else {
			m_WatchAdBtn.interactable = false;
			m_AdLoadFailedText.SetActive(true);
			m_AdBtnGlowAnim.Stop();
		}
	}

	public void OnWatchAdBtn()
	{
		if (AdManager.IsAwardedAdValid() == false) {
			return;
		}

		m_WatchAdBtn.interactable = false;
		AdManager.ShowAwardedAd( delegate(){
			if (mWatchAdAction != null) {
				mWatchAdAction();
			}
			ClosePanel();
		}, delegate(){
			if (mCancelAction != null) {
				mCancelAction();
			}
			ClosePanel();
		});
	}

	public void OnWatchInterstitialBtn()
	{
		m_WatchAdBtn.interactable = false;
		AdManager.ShowInterstitial(
			delegate() {
				if (mWatchAdAction != null) {
					mWatchAdAction();
				}
				ClosePanel();
			}
			);
	}

	public void OnCloseBtn()
	{
		if (mCancelAction != null) {
			mCancelAction();
		}

		ClosePanel();
	}

	public void ClosePanel()
	{
		#if !USE_ADMOB
		m_FakeAdBoard.SetActive(false);
		m_FakeAdText.gameObject.SetActive(false);
		#endif

		m_AdBtnGlowAnim.Stop();
		m_AdBtnGlowAnim.gameObject.SetActive(false);

		FadeOut fade = GetComponent<FadeOut>();
		if (fade != null) {
			fade.StartFadeOut ( delegate() {
				this.gameObject.SetActive(false);
			});
		}
	}
}
