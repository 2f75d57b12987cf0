/*
 * Sets up a hint bubble whose text color and default text follow its Good or Bad type, with an
 * arrow image rotated and placed just outside the background on the chosen side. Awake runs Init,
 * which caches the RectTransform that SetPosition needs. Each setter stores its new value and then
 * reapplies the matching visuals.
 */
using UnityEngine;

public class HintScript : MonoBehaviour 
{
	 public UnityEngine.UI.Text text;
	public Color goodColor;
	public Color badColor;

	[HideInInspector]
	public enum ArrowPosition
	{
		Top,
		Bottom,
		Left,
		Right
	}

	[HideInInspector]
	public enum Type
	{
		Good,
		Bad
	}

	public Type type;
	public ArrowPosition arrowPosition;
	public RectTransform arrowRT;
	private RectTransform rt;
	public RectTransform bckgImgRT;	

	void Awake () 
	{
		Init ();
	}

	public void Init()
	{
		rt = GetComponent<RectTransform> ();
		SetTextColor ();
		SetArrowPosition ();
	}

	public void SetPosition(Vector3 pos)
	{
		rt.anchoredPosition = pos;
	}

	public void SetArrowPosition(ArrowPosition arrowPosition)
	{
		this.arrowPosition = arrowPosition;

		SetArrowPosition ();
	}

	public void SetArrowPosition()
	{
		// With a background 100 high, an arrow 20 wide and scale 1, Bottom puts the arrow at y =
		// -50 - 10 - 5 = -65. The arrow's scaled width is used on every side, while the background
		// adds half its height for Top and Bottom and half its width for Left and Right.
		float arrowOffset = 5;
		if (arrowPosition == ArrowPosition.Bottom) 
		{
			arrowRT.rotation = Quaternion.Euler (0, 0, 270);
			arrowRT.anchoredPosition = new Vector3 (0, -bckgImgRT.sizeDelta.y/2 - arrowRT.sizeDelta.x / 2 * arrowRT.localScale.x - arrowOffset, 0);

		}
		else if (arrowPosition == ArrowPosition.Left) 
		{
			arrowRT.rotation = Quaternion.Euler (0, 0, 180);
			arrowRT.anchoredPosition = new Vector3 (-bckgImgRT.sizeDelta.x/2 - arrowRT.sizeDelta.x / 2 * arrowRT.localScale.x - arrowOffset, 0, 0);
		}
		else if (arrowPosition == ArrowPosition.Top) 
		{
			arrowRT.rotation = Quaternion.Euler (0, 0, 90);
			arrowRT.anchoredPosition = new Vector3 (0, bckgImgRT.sizeDelta.y/2 + arrowRT.sizeDelta.x / 2 * arrowRT.localScale.x + arrowOffset, 0);

		}
		else if (arrowPosition == ArrowPosition.Right) 
		{
			arrowRT.rotation = Quaternion.Euler (0, 0, 0);
			arrowRT.anchoredPosition = new Vector3 (bckgImgRT.sizeDelta.x/2 + arrowRT.sizeDelta.x / 2 * arrowRT.localScale.x + arrowOffset, 0, 0);
		}
	}

	public void SetType(Type type)
	{
		this.type = type;

		SetTextColor ();
		SetDefaultText ();
	}

	/// <summary>
	/// Leaves the text unchanged when type is neither value.
	/// </summary>
	public void SetDefaultText()
	{
		if (type == Type.Good)
			text.text = L.hintTriggerGoodStr;
		else if (type == Type.Bad)
			text.text = L.hintTriggerBadStr;
	}

	public void SetTextColor()
	{
		if (type == Type.Good)
			text.color = goodColor;
		else if (type == Type.Bad)
			text.color = badColor;
		else
			text.color = Color.white;
	}
}
