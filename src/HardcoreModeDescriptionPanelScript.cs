/*
 * Fills the panel's title and description texts from L's strings at Start; setStrings is public so
 * it can be called again to refresh them.
 */
using UnityEngine;
using UnityEngine.UI;

public class HardcoreModeDescriptionPanelScript : MonoBehaviour 
{
    public Text titleText;
    public Text descriptionText;
    public Button okButton;

    // Use this for initialization
    void Start()
    {
        setStrings();
    }

    public void setStrings()
    {
		titleText.text = GameController.FirstLetterToUpper(L.hardcoreMode);
		// Three dash-prefixed lines, then a blank line before the final instruction.
		descriptionText.text = "- " +L.thrustMorePowerful+"\n"+
								"- "+L.legsWeaker+"\n"+
								"- "+L.separateTimeRecordsAndProgress + "\n\n"+
								GameController.FirstLetterToUpper(L.toTurnTouchHardcoreButton); 
    }
}
