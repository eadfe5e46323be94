using UnityEngine;
using Base;

namespace Game
{
/// <summary>
/// Owns the UI: the screen settings, the fade and every panel. Each Show method opens one panel
/// and hides the others; the tutorial panel is left to the stages, which hide it themselves.
/// </summary>
public class UILogic : LevelMonoBehaviour
{
	public static UILogic instance = null;

	public ConfigUI configUI;

	/// <summary>
	/// Holds every panel; its size is the area the UI is laid out in.
	/// </summary>
	public RectTransform wrapper;

	public GameObject fadePanel;

	[Header("Panels")]
	public HUDPanel hudPanel;
	public MainMenuPanel mainMenuPanel;
	public SettingsPanel settingsPanel;
	public LanguagePanel languagePanel;
	public PausePanel pausePanel;
	public StylePanel stylePanel;
	public ShipPanel shipPanel;
	public ShopPanel shopPanel;
	public RunePanel runePanel;
	public GameOverPanel gameOverPanel;
	public TutorialPanel tutorialPanel;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Every panel starts switched off at once, with no transition; the fade covers the screen
	/// until LevelLogic has loaded the game.
	/// </summary>
	public void Init(){
		InitWrapperSize();

		mainMenuPanel.gameObject.SetActive(false);
		settingsPanel.gameObject.SetActive(false);
		languagePanel.gameObject.SetActive(false);
		pausePanel.gameObject.SetActive(false);
		stylePanel.gameObject.SetActive(false);
		shipPanel.gameObject.SetActive(false);
		shopPanel.gameObject.SetActive(false);
		runePanel.gameObject.SetActive(false);
		gameOverPanel.gameObject.SetActive(false);
		tutorialPanel.gameObject.SetActive(false);

		hudPanel.Init();

		fadePanel.SetActive(true);
	}

	/// <summary>
	/// Fits the wrapper to the screen, or to the largest 9:16 or 1:2.17 area inside it while
	/// LevelLogic forces that shape. For example a 1080x1920 screen forced to 1:2.17 gives
	/// 884.8x1920.
	/// </summary>
	public void InitWrapperSize(){
		float width = Screen.width;
		float height = Screen.height;

		float ratio = 0;

		if(levelLogic.force_9x16){
			ratio = 9f / 16f;
		}else if(levelLogic.force_1x2_17){
			ratio = 1f / 2.17f;
		}

		if(ratio > 0){
			if(width / height > ratio){
				width = height * ratio;
			}else{
				height = width / ratio;
			}
		}

		wrapper.sizeDelta = new Vector2(width, height);
	}

	/// <summary>
	/// Uses the outer bounds, so something just past the visible edge still counts as inside.
	/// </summary>
	public bool IsOutsideScreen(Vector2 pos){
		return pos.x < configUI.screenOutsideMinX || pos.x > configUI.screenOutsideMaxX || pos.y < configUI.screenOutsideMinY || pos.y > configUI.screenOutsideMaxY;
	}

	/// <summary>
	/// Menus go and the HUD comes; the HUD decides which of its elements to show.
	/// </summary>
	public void ShowLevel(){
		HidePanels(hudPanel);
		hudPanel.Show(true);
	}

	public void ShowMainMenuPanel(){
		HidePanels(mainMenuPanel);
		mainMenuPanel.Show(true);
	}

	public void ShowSettingsPanel(){
		HidePanels(settingsPanel);
		settingsPanel.Show(true);
	}

	public void ShowLanguagePanel(){
		HidePanels(languagePanel);
		languagePanel.Show(true);
	}

	public void ShowStylePanel(){
		HidePanels(stylePanel);
		stylePanel.Show(true);
	}

	public void ShowShipPanel(){
		HidePanels(shipPanel);
		shipPanel.Show(true);
	}

	public void ShowPausePanel(){
		HidePanels(pausePanel);
		pausePanel.Show(true);
	}

	public void ShowShopPanel(){
		HidePanels(shopPanel);
		shopPanel.Show(true);
	}

	/// <summary>
	/// With fewer than three runes left the rune panel does not open and starts the stage itself.
	/// </summary>
	public void ShowRunePanel(){
		HidePanels(runePanel);
		runePanel.Show(true);
	}

	public void ShowGameOverPanel(bool victory){
		HidePanels(gameOverPanel);
		gameOverPanel.Show(true, victory);
	}

	/// <summary>
	/// Fades out the tutorial's panels; the tutorial's own root stays as it is. A finished step may
	/// unlock HUD elements, so the HUD brings them in at once.
	/// </summary>
	public void HideTutorialPanel(){
		tutorialPanel.Show(false);
		hudPanel.HideElements();
	}

	/// <summary>
	/// Hides every panel but keep. The HUD only fades its elements, and HideElements brings them
	/// back once a stage starts. The game over panel's Show(false) leaves its root on, so the
	/// root is faded out here.
	/// </summary>
	private void HidePanels(Component keep){
		if(keep != hudPanel) hudPanel.Show(false);
		if(keep != mainMenuPanel) mainMenuPanel.Show(false);
		if(keep != settingsPanel) settingsPanel.Show(false);
		if(keep != languagePanel) languagePanel.Show(false);
		if(keep != pausePanel) pausePanel.Show(false);
		if(keep != stylePanel) stylePanel.Show(false);
		if(keep != shipPanel) shipPanel.Show(false);
		if(keep != shopPanel) shopPanel.Show(false);
		if(keep != runePanel) runePanel.Show(false);
		if(keep != gameOverPanel && gameOverPanel.gameObject.activeSelf){
			gameOverPanel.Show(false);
			gameOverPanel.gameObject.TransitionOut();
		}
	}
}
}
