/*
 * Shows one level pack as a list row: set writes its title and a completed/total count, and a
 * first click passes the pack id to the assigned callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelPackListItemScript : MonoBehaviour, IPointerClickHandler
{
    public delegate void SingleClickCallback(int id);
    public SingleClickCallback m_callbackSingleClick;
	int id;
    string name;
	public Text text1, text2;

    public void OnPointerClick(PointerEventData eventData)
	{
		if (eventData.clickCount == 1)
		{
            // Invoked without a null check, so the callback must be assigned first.
            m_callbackSingleClick(id);

            // avoiding double callstack
            eventData.clickCount = 0;
		}
	}

    public void set(int id, string name, int levelsCompleted, int levelsTotal)
	{
		this.id = id;
        text1.text = L.levelPack;
        if (name != string.Empty)
            text1.text = text1.text + " \"" + name + "\"";
        // For example: 5 and 12 show as 5/12.
        text2.text = L.levelsCompleted + " " + levelsCompleted + "/" + levelsTotal;
    }
}
