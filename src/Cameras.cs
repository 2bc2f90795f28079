/*
 * Each frame, also in the editor, gives all three orthographic cameras the same size and fits the
 * cells camera into a centered viewport inset by margin at the top and bottom.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Cameras : MonoBehaviour {
    public Camera cellsCamera;
    public Camera mainCamera;
    public Camera guiCamera;
    public float playZoneHeightInPixels = 500f;
    public float pixelsPerUnit = 100f;

    [Range(0f, 0.5f)]
    public float margin = 0.05f;  // a margin from the top/bottom in percent of the screen height

    // Update is called once per frame
    void LateUpdate () {
        if (!mainCamera || !guiCamera || !cellsCamera)
            return;

        float cellsHeight = 1f - margin * 2f;
        float cellsY = margin;
        // With margin 0.05 and a 16:9 aspect, a height of 0.9 gives a width of 0.50625 and an x of
        // about 0.247.
        float cellsWidth = cellsHeight / mainCamera.aspect;
        float cellsX = (1f - cellsWidth) / 2f;
        cellsCamera.rect = new Rect(cellsX, cellsY, cellsWidth, cellsHeight);
        // With the defaults, 500 / (2 * 100) gives a half-height of 2.5 units.
        cellsCamera.orthographicSize = playZoneHeightInPixels / (2f * pixelsPerUnit);
        mainCamera.orthographicSize = cellsCamera.orthographicSize;
        guiCamera.orthographicSize = cellsCamera.orthographicSize;
	}
}
