using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnlockLevelPanelScript : MonoBehaviour 
{
    public LevelListItemScript levelListItemScript;

    public Button showVideoButton;
    public Text showVideoDescr;

    public Button unlockCampaignButton;
    public Text unlockCampaignDescr;
    
    public Button nextLevelButton;
    public Text nextLevelTextDescr;
    public Button nextLevelButtonPrefab;
    public Text nextLevelTextDescrPrefab;

    void Start() 
    {
        GameController.instance.gma.OnShowVideoAdFailed += ShowVideoAdFailed;

        SetButtonEvents();
        SetStrings();
    }

    public void ShowVideoAdFailed()
    {
         if(nextLevelButton == null)
         {
            RectTransform RT = gameObject.GetComponent<RectTransform>();
            RT.sizeDelta = new Vector2(RT.sizeDelta.x, RT.sizeDelta.y + 80);

            LayoutElement itemLayoutElement = levelListItemScript.GetComponent<LayoutElement>();
            itemLayoutElement.minHeight = itemLayoutElement.minHeight + 80;
            
            nextLevelButton = Instantiate(nextLevelButtonPrefab);
            nextLevelButton.transform.SetParent(gameObject.transform, false);
            nextLevelButton.GetComponentInChildren<Text>().text = GameController.FirstLetterToUpper(L.doesNotShowVideo)+"?";
            nextLevelButton.onClick.AddListener(() => { DoesNotShowAdsButtonTouched(); });
            
            RT = nextLevelButton.GetComponent<RectTransform>();
            RT.localPosition = new Vector3(RT.localPosition.x, RT.localPosition.y - 160, RT.localPosition.z);
        }
    }

    public void DoesNotShowAdsButtonTouched()
    {
        if (nextLevelButton != null)
        {
            nextLevelButton.interactable = false;
            nextLevelButton.onClick.RemoveAllListeners();
            nextLevelButton.onClick.AddListener(() => { NextLevelButtonClicked(); });

            nextLevelTextDescr = Instantiate(nextLevelTextDescrPrefab);
            nextLevelTextDescr.text = "- "+L.unlockLevelAfterDelay;
            nextLevelTextDescr.transform.SetParent(gameObject.transform, false);
            RectTransform RT = nextLevelTextDescr.GetComponent<RectTransform>();
            RT.localPosition = new Vector3(RT.localPosition.x, RT.localPosition.y - 165, RT.localPosition.z);

            StartCoroutine(UnlockLevelDelayedCoroutine());
        }
    }

    IEnumerator UnlockLevelDelayedCoroutine()
    {
        yield return null;

        float defaultDelay = 20f;
        float timeElapsed = 0f;
        float timeSinceStartup = Time.realtimeSinceStartup;

        while (timeElapsed < defaultDelay && nextLevelButton != null)
        {
            timeElapsed = Time.realtimeSinceStartup - timeSinceStartup;
            nextLevelButton.GetComponentInChildren<Text>().text = string.Format(GameController.FirstLetterOfEachToUpper(L.unlockLevel) + " ({0})", Mathf.Ceil(defaultDelay - timeElapsed));

            yield return null;
        }

        if (nextLevelButton != null)
        {
            nextLevelButton.interactable = true;
            nextLevelButton.GetComponentInChildren<Text>().text = GameController.FirstLetterOfEachToUpper(L.unlockLevel);
        }
    }

    public void SetStrings()
    {
        showVideoButton.GetComponentInChildren<Text>().text                   = L.watchVideo;
        showVideoDescr.text = "- "+L.watchVideoDesc;

        unlockCampaignButton.GetComponentInChildren<Text>().text              = L.unlockCampaign;
        unlockCampaignDescr.text = "- "+L.unlockCampaignDesc;
    }

    public void SetButtonEvents()
    {
        showVideoButton.onClick.AddListener(() => { ShowVideoButtonClicked();});
        unlockCampaignButton.onClick.AddListener(() => { UnlockCampaignButtonClicked(); });

        if (nextLevelButton != null)
            nextLevelButton.onClick.AddListener(() => { NextLevelButtonClicked(); });
    }

    public void NextLevelButtonClicked()
    {
        int numberOfUnlockedLevels = 1;

        GameController.instance.global.canUnL += numberOfUnlockedLevels;
        string metric = "LevelsScreen Amount = "+numberOfUnlockedLevels;
#if UNITY_WINRT
#else
        metric += " !UNITY_WINRT";
        GameController.instance.gaLogEvent("NextLevelUnlock", metric, string.Empty, 1);
#endif
        levelListItemScript.SetUnlockLevelPanel(false);
    }

    public void ShowVideoButtonClicked()
    {
        GameController.instance.ShowRewardVideo();
        GameController.instance.gaLogEvent("RewardVideo", "Show called from level choosing", string.Empty, 1);
    }

    public void UnlockCampaignButtonClicked()
    {
        GameController.instance.BUnC();
    }

    void OnDestroy()
    {
        GameController.instance.gma.OnShowVideoAdFailed -= ShowVideoAdFailed;
    }
}
