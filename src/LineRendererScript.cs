/*
 * Draws a line through the listed transforms. Sorting layer, order and material are applied once
 * at Start, and every frame each transform's world position is copied into a line point.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineRendererScript : MonoBehaviour
{
    LineRenderer lineR;
    public List<Transform> objects;
    public Material material;
    public string sortinLayerName;
    public int sortinLayerID;

    // Use this for initialization
    void Start()
    {
        lineR = GetComponent<LineRenderer>();

        lineR.sortingLayerName = sortinLayerName;
        lineR.sortingOrder = sortinLayerID;
        lineR.material = material;
    }

    // Update is called once per frame
    void Update()
    {
        int i = 0;

        foreach (var item in objects)
        {
            // Point i follows objects[i]; the LineRenderer needs at least as many positions as
            // there are objects.
            lineR.SetPosition(i, item.position);
            i++;
        }
    }
}
