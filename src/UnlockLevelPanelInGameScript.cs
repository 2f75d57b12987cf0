/*
 * Shows the in-game panel for a locked next level, offering a reward video, the campaign purchase,
 * or a fallback button that appears after a video fails to show. Start subscribes to the ad and
 * purchase events held by GameController, and OnDestroy removes the same three handlers. A reward
 * point, a campaign purchase and the fallback button all end in the same coroutine, which waits
 * two frames and then passes control to toolCanvasScript. Button labels come from the L string
 * table.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UnlockLevelPanelInGameScript : MonoBehaviour {

    public GameObject ShowVideoPanel;
    public GameObject UnlockLevelsInAppPanel;

    public Button showVideoButton;
    public Button unlockCampaignButton;

    public Text showVideoDescr;
    public Text unlockCampaignDescr;
    
    public Button nextLevelButton;
    public Text nextLevelTextDescr;

    public Button nextLevelButtonPrefab;
    public Text nextLevelTextDescrPrefab;

    [HideInInspector]
    public ToolCanvasScript toolCanvasScript;
    
    private void Start() {
        // Each subscription here has a matching removal in OnDestroy, so adding a handler needs a
        // removal there too.
        GameController.instance.gma.OnRewardLevelPointReceived += onRewardLevelPointReceived;
        GameController.instance.purchaser.OnUnlockCampaignBought += OnUnlockCampaignBought;
        GameController.instance.gma.OnShowVideoAdFailed += ShowVideoAdFailed;

        SetButtonEvents();

        SetStrings();
    }

    public void ShowVideoAdFailed()
    {
        // The null check stops repeated ad failures from stacking extra buttons; an
        // inspector-assigned nextLevelButton also skips this block, and SetButtonEvents has then
        // already wired it to NextLevelButtonClicked.
        if ( nextLevelButton == null )
        {
            nextLevelButton = Instantiate(nextLevelButtonPrefab);
            // SetParent with false keeps the prefab's local layout, so the next lines move the
            // button 220 units below its prefab position inside ShowVideoPanel.
            nextLevelButton.transform.SetParent(ShowVideoPanel.transform, false);

            nextLevelButton.GetComponentInChildren<Text>().text = GameController.FirstLetterToUpper(L.doesNotShowVideo) + "?";
            nextLevelButton.onClick
                .AddListener(() => { DoesNotShowAdsButtonTouched(); });

            var buttonSliderPosition = nextLevelButton.GetComponent<RectTransform>();

            buttonSliderPosition.localPosition = new Vector3(buttonSliderPosition.localPosition.x, buttonSliderPosition.localPosition.y - 220f, buttonSliderPosition.localPosition.z);
        }
    }

    public void DoesNotShowAdsButtonTouched()
    {
        if (nextLevelButton != null)
        {        
            // A non-interactable Unity button does not raise onClick, so the
            // NextLevelButtonClicked listener added below only fires once the button is made
            // interactable again.
            nextLevelButton.interactable = false;
            
            nextLevelButton.onClick.RemoveAllListeners();

            nextLevelButton.onClick
                .AddListener(() => { NextLevelButtonClicked(); });

            nextLevelTextDescr = Instantiate(nextLevelTextDescrPrefab);
            nextLevelTextDescr.text = GameController.FirstLetterToUpper(L.unlockNextLevelAfterDelay);
            nextLevelTextDescr.transform.SetParent(ShowVideoPanel.transform, false);

            var buttonSliderPosition = nextLevelTextDescr.GetComponent<RectTransform>();

            buttonSliderPosition.localPosition = new Vector3(buttonSliderPosition.localPosition.x, buttonSliderPosition.localPosition.y - 220f, buttonSliderPosition.localPosition.z);

            // The delayed unlock runs as a coroutine on this component, so it stops if this panel
            // is destroyed before it finishes.
            StartCoroutine(GameController.instance.ToolCanvas.UnlockLevelDelayedCoroutine());
        }
    }

    public void SetStrings()
    {
        showVideoButton.GetComponentInChildren<Text>().text =  L.watchVideo;
        showVideoDescr.text = GameController.FirstLetterToUpper(L.watchVideoDesc);

        unlockCampaignButton.GetComponentInChildren<Text>().text = L.unlockCampaign;
        unlockCampaignDescr.text = GameController.FirstLetterToUpper(L.unlockCampaignDesc);
    }

    public void SetButtonEvents()
    {
        showVideoButton.onClick
                    .AddListener(() => { ShowVideoButtonClicked(); });

        unlockCampaignButton.onClick
            .AddListener(() => { UnlockCampaignButtonClicked(); });

        if (nextLevelButton != null)
        {
            nextLevelButton.onClick
                .AddListener(() => { NextLevelButtonClicked(); });
        }
    }

    public void NextLevelButtonClicked()
    {
        // Adds one to global.canUnL and logs a metric that, for amount 1, reads "PlayScreen Amount
        // = 1 !UNITY_WINRT".
        int amount = 1;
        GameController.instance.global.canUnL += amount;
        string metric = "PlayScreen Amount = " + amount;
        metric += " !UNITY_WINRT";

        GameController.instance.gaLogEvent("NextLevelUnlock", metric, string.Empty, 1);
        
        StartCoroutine(ProcessGettingRewardWhileUnlockLevelPanelActiveCoroutine());
    }

    public void ShowVideoButtonClicked()
    {
        GameController.instance.ShowRewardVideo();
        GameController.instance.gaLogEvent("RewardVideo", "Show called from in game", string.Empty, 1);
        
    }
    
    public void UnlockCampaignButtonClicked()
    {
        GameController.instance.BUnC();
    }

    public void onRewardLevelPointReceived()
    {
        StartCoroutine(ProcessGettingRewardWhileUnlockLevelPanelActiveCoroutine());
    }

    public void OnUnlockCampaignBought()
    {
        StartCoroutine(ProcessGettingRewardWhileUnlockLevelPanelActiveCoroutine());
    }

    IEnumerator ProcessGettingRewardWhileUnlockLevelPanelActiveCoroutine()
    {
        // Each yield of 0 waits one frame, so toolCanvasScript is called two frames after the
        // event or click rather than inside it; toolCanvasScript must be set by then.
        yield return 0;

        yield return 0;
       
        toolCanvasScript.ProcessGettingRewardWhileUnlockLevelPanelActive();
    }

    private void OnDestroy()
    {
        GameController.instance.gma.OnRewardLevelPointReceived -= onRewardLevelPointReceived;
        GameController.instance.purchaser.OnUnlockCampaignBought -= OnUnlockCampaignBought;
        GameController.instance.gma.OnShowVideoAdFailed -= ShowVideoAdFailed;
    }
}
