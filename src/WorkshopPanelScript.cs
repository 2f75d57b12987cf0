/*
 * Drives the workshop panel where the player picks a rocket skin. Start subscribes to the
 * telekinetic purchase event, fills the labels from the L table, reads the saved skin from global
 * and colours the buttons. Each skin button goes through ChooseSkin, which rebuilds the workshop
 * rocket and redraws the buttons. Close removes the subscription made in Start and destroys the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// WorkshopPanelScript class отвечает за управление панелью для изменения превью изображения ракеты
/// </summary>
public class WorkshopPanelScript : MonoBehaviour {
    
    public Text titleText;

    public Text rocketSkinText;
    public Button usualSkinButton;
    public Text usualSkinText;
    public Button cosmicSkinButton;
    public Text cosmicSkinText;
    public Button telekineticSkinButton;
    public Text telekineticSkinText;

    public RocketSkin chosenRocketType;

    public Text CosmicSkinRequirementsText;

    public Button BuyTelekineticButton;
    
    private void Start() {

        GameController.instance.purchaser.OnTelekineticSkinBought += OnTelekineticSkinBought;

        setStrings();

        // chosenRocketType must be read before setButtons, because the highlight and both extra
        // controls are decided from it.
        chosenRocketType = GameController.instance.global.rocketSkin;

        setButtons();
    }

    public void BuyTelekineticSkinButtonClicked()
    {
        GameController.instance.BTS();
    }

    public void OnTelekineticSkinBought()
    {
        // Only hides the buy button; the skin is not saved here, so it is kept only after the
        // telekinetic button is pressed again with global.TSB true.
        BuyTelekineticButton.gameObject.SetActive(false);
    }

    public void UsualSkinButtonClicked()
    {
        // The usual skin is always allowed, so choosing it is always saved.
        ChooseSkin(RocketSkin.UsualSkin, true);
    }

    public void CosmicSkinButtonClicked()
    {
        ChooseSkin(RocketSkin.CosmicSkin, RocketScript.RequirementsForCosmicSkinAreMet());
    }

    public void TelekineticSkinButtonClicked()
    {
        // The telekinetic skin is saved only while global.TSB is true; otherwise it is just
        // previewed and setButtons shows the buy button.
        ChooseSkin(RocketSkin.TelekineticSkin, GameController.instance.global.TSB);
    }

    /// <summary>
    /// Any skin is shown on the workshop rocket, but it is kept in the settings only when allowed,
    /// by the same rule as at start-up.
    /// </summary>
    private void ChooseSkin(RocketSkin rocketSkin, bool allowed)
    {
        chosenRocketType = rocketSkin;
        GameController.instance.RecreateRocket(rocketSkin);
        GameController.instance.SetRocketForWorkshopScreen();
        setButtons();

        // When not allowed, the preview still changes but global and its save stay untouched, so
        // the next Start restores the last allowed skin.
        if (allowed)
        {
            GameController.instance.global.rocketSkin = rocketSkin;
            Global.Save(GameController.instance.global, true);
        }
    }

    public void setButtons() {
        // Green is (80/255, 1, 80/255), about (0.31, 1, 0.31), and marks the chosen skin; every
        // other skin button is set white.
        Color greenColor = new Color(80f/255f, 1f, 80f/255f, 1),
            whiteColor = Color.white;

        // Both extra controls are hidden first and re-shown only for the chosen skin; for example,
        // Cosmic chosen with requirements unmet shows the requirements text while the buy button
        // stays hidden.
        CosmicSkinRequirementsText.gameObject.SetActive(false);
        BuyTelekineticButton.gameObject.SetActive(false);

        // USUAL
        if (chosenRocketType == RocketSkin.UsualSkin) 
        {
            usualSkinButton.GetComponent<Image>().color = greenColor;
        }
        else
        {
            usualSkinButton.GetComponent<Image>().color = whiteColor;
         }

        // COSMIC
        if (chosenRocketType == RocketSkin.CosmicSkin)
        {
            cosmicSkinButton.GetComponent<Image>().color = greenColor;

            if (!RocketScript.RequirementsForCosmicSkinAreMet())
            {
                CosmicSkinRequirementsText.gameObject.SetActive(true);
            }
        }
        else
        {
            cosmicSkinButton.GetComponent<Image>().color = whiteColor;
        }

        // TELEKINETIC
        if(chosenRocketType == RocketSkin.TelekineticSkin)
        {
            telekineticSkinButton.GetComponent<Image>().color = greenColor;

            // The buy button appears only when global.TSB is false.
            if (!GameController.instance.global.TSB)
            {
                BuyTelekineticButton.gameObject.SetActive(true);
            }
        }
        else
        {
            telekineticSkinButton.GetComponent<Image>().color = whiteColor;
        }
    }

    public void setStrings()
    {
        titleText.text = L.workshop.ToUpper();

        rocketSkinText.text = GameController.FirstLetterToUpper(L.rocketSkin);

        usualSkinText.text = L.usual.ToUpper();

        cosmicSkinText.text = L.cosmic.ToUpper();

        telekineticSkinText.text = L.telekinetic.ToUpper();

        BuyTelekineticButton.GetComponentInChildren<Text>().text = GameController.FirstLetterToUpper(L.buy);

        CosmicSkinRequirementsText.text = L.requirementsForCosmicSkin;
    }

    public void Close() {
        // Unsubscribing before Destroy keeps the purchaser from calling OnTelekineticSkinBought on
        // this destroyed panel.
        GameController.instance.purchaser.OnTelekineticSkinBought -= OnTelekineticSkinBought;

        Destroy(gameObject);
    }

}
