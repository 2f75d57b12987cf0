using UnityEngine;
/// <summary>
/// TrailSript class отвечает за установку параметов отрисовки для следа
/// который оставляет ракета во время полета
/// </summary>
public class TrailSript : MonoBehaviour {
    private void Start() {
        // get the TrailRenderer
        TrailRenderer TrailRendererInstance = GetComponent<TrailRenderer>();

        // set the TrailRenderer's sorting layer & order in layer
        TrailRendererInstance.sortingLayerName = "Foreground";
        // The trail draws on the "Foreground" sorting layer at order 0. The name must match a
        // sorting layer defined in the project.
        TrailRendererInstance.sortingOrder = 0;
    }
}
