/*
 * While GameController.instance.updateBackground is set, moves a background object in local space.
 * x swings ±amplitudeX around 0 at omegaX, y bobs ±amplitudeY around its starting height at
 * omegaY, and a z tilt of up to 20 degrees follows the motion. index is the elapsed-time phase
 * shared by all three.
 */
using UnityEngine;

public class SineWaveMovementScript : MonoBehaviour
{
    public enum StartPos { Right, Left, RandomMiddle };
    public StartPos startPos;
    public float amplitudeX = 40.0f;
    public float amplitudeY = 0.4f;
    public float omegaX = 0.06f;
    public float omegaY = 1.0f;
    public float index;
    private float startY;

    void Start()
    {
        startY = transform.localPosition.y;
        // With index 0, cos gives x = +amplitudeX. With π/omegaX, cos π = −1 puts x at
        // −amplitudeX. RandomMiddle picks any phase within one x period.
        if (startPos == StartPos.Right)
        {
            index = 0.0f;
        }
        else if (startPos == StartPos.Left)
        {
            index = Mathf.PI / omegaX;
        }
        else if (startPos == StartPos.RandomMiddle)
        {
            index = Random.Range(0.0f, 2*Mathf.PI / omegaX);
        }
    }

    public void Update()
    {
        if (GameController.instance.updateBackground)
        {
            index += Time.deltaTime;

            float x = amplitudeX * Mathf.Cos(omegaX * index);
            float y = amplitudeY * Mathf.Sin(omegaY * index);

            transform.localPosition = new Vector3(x, startY + y, 0);

            float angle, maxDegRotation, degRotationNorm;
            maxDegRotation = 20.0f;

            // The tilt magnitude is 1 when omegaY·index mod π is 0 (y crossing its centre) and 0
            // at π/2 (y at a peak). The two tests below flip its sign by bob half and by x
            // direction.
            degRotationNorm = (Mathf.Abs((omegaY * index % Mathf.PI - (Mathf.PI / 2)) / (Mathf.PI / 2)));

            angle = degRotationNorm * maxDegRotation;

            if (((omegaY * index) % (2 * Mathf.PI)) >= (Mathf.PI / 2) && ((omegaY * index) % (2 * Mathf.PI)) < (3 * (Mathf.PI / 2)))
            {
                angle *= -1;
            }

            if ((((omegaX * index)) % (2 * Mathf.PI)) >= 0 && (((omegaX * index)) % (2 * Mathf.PI)) <= (Mathf.PI))
            {
                angle *= -1;
            }

            transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        }
    }
}
