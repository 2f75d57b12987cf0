/*
 * Fills the rate panel's title and two button labels from L strings passed through
 * GameController.FirstLetterToUpper on Start. RateButtonTouched is a static handler that opens a
 * store page by URL.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateGamePanelScript : MonoBehaviour {
        public Text RateTitleText;
        public Button RateGameButton;
        public Button CancelButton;

        void Start () {
            SetStrings();
        }

        void SetStrings () {
            RateTitleText.text = GameController.FirstLetterToUpper(L.pleaseRateThisGame);
            RateGameButton.GetComponentInChildren<Text>().text = GameController.FirstLetterToUpper(L.rate);
            CancelButton.GetComponentInChildren<Text>().text = GameController.FirstLetterToUpper(L.cancel);
        }

    public static void RateButtonTouched() {
        Application.OpenURL("market://details?id=com.ixvoria.landingconfirmed"); //Opens android store
    }
}
