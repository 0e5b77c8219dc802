/*
 * Recolours each mesh vertex every frame: each channel is a sine of level time plus the vertex's
 * distance from the mesh origin.
 */
using UnityEngine;

public class ColorChangerVertex : MonoBehaviour {

    Mesh mesh;
    Color[] meshColors;
    // Use this for initialization
    void Start()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        meshColors = new Color[mesh.vertices.Length];
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < meshColors.Length; i++)
        {
            float r = mesh.vertices[i].magnitude;
            // Abs folds each sine into 0..1, and the channels run at speeds 1, 0.45 and 1.2, so
            // they drift apart.
            float distRed = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad + r));
            float distGreen = Mathf.Abs(Mathf.Sin((Time.timeSinceLevelLoad * 0.45f) + r));
            float distBlue = Mathf.Abs(Mathf.Sin((Time.timeSinceLevelLoad * 1.2f) + r));
            Color c = new Color(distRed, distGreen, distBlue);
            meshColors[i] = c;
        }
        mesh.colors = meshColors;
    }
}
