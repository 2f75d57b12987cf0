/*
 * Fades a title mesh from one colour to another after a delay. Awake takes the material from a
 * child PolygonMeshExtrude and makes it opaque white. Show activates the object, sets the colour
 * to transparent white and starts Fade. Fade holds that colour until the delay passes, then blends
 * from startCol to endCol over the transition time and ends exactly on endCol.
 */
using UnityEngine;
using System.Collections;

public class LCTitleMeshScript : MonoBehaviour {

    public Material material;

    void Awake(){
        material = GetComponentInChildren<PolygonMeshExtrude>().material;
        material.SetColor("_Color", new Color(1, 1, 1, 1));

    }
    public void Hide(){
        gameObject.SetActive(false);
    }

    public void Show(Color startCol, Color endCol, float transtitionTime, float delay){
        gameObject.SetActive(true);
        material.SetColor("_Color", new Color(1, 1, 1, 0));

        StartCoroutine(Fade(startCol, endCol, transtitionTime, delay));
    }

    IEnumerator Fade(Color startCol, Color endCol,  float transitionTime, float delay){

        float elapsedTime = 0f;

        while (elapsedTime < delay) {
            yield return null;
            elapsedTime += Time.deltaTime;
        }

        // Time that overshot the delay is carried into the fade: with a delay of 1 and an elapsed
        // time of 1.02, the fade starts 0.02 s in.
        elapsedTime -= delay;

        material.SetColor("_Color", startCol);
        while (elapsedTime < transitionTime) {
            material.SetColor("_Color", Color.Lerp(startCol, endCol, elapsedTime / (transitionTime)));
            yield return null;
            elapsedTime += Time.deltaTime;
        }
        // Set after the loop because the last frame's fraction stays below 1. With a transition
        // time of 0 the loop never runs and the colour jumps straight to endCol.
        material.SetColor("_Color", endCol);
    }
}
