/*
 * Shows one level as a row in a scrolling level list and reacts to clicks on it. set fills the two
 * labels, background and text colours from the level's data. It also makes the row's button
 * non-interactable for unavailable levels, and OnPointerClick reads that flag to choose between
 * the assigned callback and a toast. Update hides the labels while the row lies outside the mask
 * rectangle. SetUnlockLevelPanel adds or removes a child unlock panel and enlarges the row to fit
 * it. While the panel is open, a reward or purchase event closes it again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class LevelListItemScript : MonoBehaviour, IPointerClickHandler
{
    public delegate void SingleClickCallback(int levelPackId, int id);
    /// <summary>
    /// Must be assigned before the first click on an interactable row, because OnPointerClick
    /// invokes it without a null check.
    /// </summary>
    public SingleClickCallback m_callbackSingleClick;
    int id;
    int levelPackId;
    public Text text1, text2;
    public RectTransform maskRT, RT;
    public Canvas canvas;
    public Image bckgImage;
    public Color usualBlackTextColor, disabledGrayTextColor, whiteLevelCompletedTextColor;
    public Sprite usualWhiteBckgSprite, blackWithWhiteBorderSprite;
    Button button;
    LayoutElement layoutElement;
    /// <summary>
    /// Height read in Awake so that closing the unlock panel can undo the 220 set on opening.
    /// </summary>
    float defaultMinHeight;
    /// <summary>
    /// SetUnlockLevelPanel compares against this flag, so repeated calls with the same value create
    /// no second panel and add no second event subscription.
    /// </summary>
    bool isUnlockedLevelPanelActive = false;
    public bool IsUnlockLevelPanelActive { get { return isUnlockedLevelPanelActive; } }
    public GameObject UnlockLevelPanelPrefab;
    GameObject UnlockLevelPanel = null;

	void Awake() 
	{
		RT           = GetComponent<RectTransform>();
		button       = GetComponent<Button>();
		layoutElement = GetComponent<LayoutElement>();
        defaultMinHeight = layoutElement.minHeight;
	}

	void Update () 
	{
		// Culling test that treats both positions as centres: the rows stop overlapping once their
		// vertical distance exceeds half the summed heights, and rect heights are in canvas units,
		// so they are scaled. Example: mask 800, row 100, scaleFactor 1.5 give a limit of 675, so
		// a row 700 away hides its texts.
		if (Math.Abs(RT.position.y - maskRT.position.y) > (maskRT.rect.height + RT.rect.height) * canvas.scaleFactor * 0.5f)
		{
			text1.gameObject.SetActive(false);
			text2.gameObject.SetActive(false);
		}
		else
		{
			text1.gameObject.SetActive(true);
			text2.gameObject.SetActive(true);
		}
	}
	
	public void OnPointerClick(PointerEventData eventData)
	{
		// Only the first click of a multi-click sequence is handled.
		if (eventData.clickCount == 1)
		{
            MusicManager.instance.audioClick.Play();

            // set disables the button for unavailable levels, so a click on a locked row shows the
            // toast instead of invoking the callback.
            if (button.IsInteractable())
                m_callbackSingleClick(levelPackId, id);
            else
                Toast.Show(L.completeEarlierLevels);

            // avoiding double callstack
            eventData.clickCount = 0;
        }
	}

    public void set(int id, int levelPackId, float difficulty, float bestTime, string createdBy, string levelName, bool available, int indexNumber)
	{
		this.id = id;
		this.levelPackId = levelPackId;
		text1.text = indexNumber.ToString();
        // An empty name leaves only the index; otherwise index 3 and name Bridge give 3 -
        // "Bridge".
        if (levelName != string.Empty)
            text1.text = text1.text + " - \"" + levelName + "\"";

        string difficultyStr = L.normal;
        // Thresholds are 20/3 ≈ 6.67 and 10/3 ≈ 3.33: difficulty 7 gives hard, 5 gives normal, 2
        // gives easy.
        if (difficulty >= 10.0f/3*2)
            difficultyStr = L.hard;
        else
		if (difficulty >= 10.0f/3)
			difficultyStr = L.normal;
        else
            difficultyStr = L.easy;

        bool isCreatedByExist = false;
        if (isCreatedByExist)
            text1.text = text1.text + " (" + difficultyStr + ")";

        // Starts from the white background; only a completed level that is also available switches
        // to the bordered dark sprite below.
        bckgImage.sprite = usualWhiteBckgSprite;

        // A positive best time marks the level as completed.
        if (bestTime > 0)
        {
            if (GameController.instance.global.timerMode == TimerMode.Always)
            {
                // Example: 75.456 s gives minutes 1, seconds 15 and hundredths 45 (7545.6 % 100),
                // shown as 01:15:45.
                int minutes = (int)(bestTime / 60f);
                int seconds = (int)(bestTime % 60f);
                int hundrendth = (int)(bestTime * 100 % 100f);
                string result = string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, hundrendth);

                text2.text = L.bestTime + " " + result;
            }
            else
                text2.text = string.Empty;
            
            if (available)
            {
                bckgImage.sprite = blackWithWhiteBorderSprite;
                bckgImage.type = Image.Type.Sliced;

                text1.color = whiteLevelCompletedTextColor;
                text2.color = whiteLevelCompletedTextColor;
            }
        }
        else
            text2.text = string.Empty;

        // The grey text and disabled button override the completed styling above.
        if (!available)
        {
            text1.color = disabledGrayTextColor;
            text2.color = disabledGrayTextColor;
            button.interactable = false;
        }
    }

    /// <summary>
    /// Acts only when the requested state differs from the current one. Opening sets the row
    /// height, creates the panel as a child and subscribes to the reward and purchase events.
    /// Closing destroys the panel, restores the height and unsubscribes.
    /// </summary>
    public void SetUnlockLevelPanel(bool active)
    {
        if (isUnlockedLevelPanelActive != active)
        {
            isUnlockedLevelPanelActive = active;

            if (isUnlockedLevelPanelActive)
            {
                layoutElement.minHeight = 220f;
                
                UnlockLevelPanel = Instantiate(UnlockLevelPanelPrefab);
                // worldPositionStays false keeps the prefab's local layout under the row.
                UnlockLevelPanel.transform.SetParent(gameObject.transform, false);

                // Gives the panel a way back to this row, so it can close itself.
                UnlockLevelPanel.GetComponent<UnlockLevelPanelScript>().levelListItemScript = this;

                GameController.instance.gma.OnRewardLevelPointReceived += onRewardLevelPointReceived;

                GameController.instance.purchaser.OnUnlockCampaignBought += OnUnlockCampaignBought;
            }
            else
            {
                Destroy(UnlockLevelPanel);
                UnlockLevelPanel = null;
                layoutElement.minHeight = defaultMinHeight;

                GameController.instance.gma.OnRewardLevelPointReceived -= onRewardLevelPointReceived;

               GameController.instance.purchaser.OnUnlockCampaignBought -= OnUnlockCampaignBought;
            }
        }
    }

    /// <summary>
    /// Receiving the reward closes the panel; closing also removes this handler.
    /// </summary>
    public void onRewardLevelPointReceived()
    {
        SetUnlockLevelPanel(false);
    }

    public void OnUnlockCampaignBought()
    {
        SetUnlockLevelPanel(false);
    }

    /// <summary>
    /// Removing a handler that is not subscribed leaves a C# event unchanged, so this is harmless
    /// when the panel was never opened.
    /// </summary>
    void OnDestroy()
    {
        GameController.instance.gma.OnRewardLevelPointReceived -= onRewardLevelPointReceived;

        GameController.instance.purchaser.OnUnlockCampaignBought -= OnUnlockCampaignBought;
    }
}
