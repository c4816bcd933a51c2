/*
 * Spawns NumberOfNPC yellow "@" labels at the world origin on start. It uses TextMeshPro when
 * SpawnType is 0 and the legacy TextMesh with TheFont otherwise. Both kinds get the same size,
 * color and text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
#pragma warning disable 0618 // Disabled warning due to SetVertices being deprecated until new release with SetMesh() is available.

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType = 0;
        public int NumberOfNPC = 12;
        public Font TheFont;


        void Awake()
        {
            
        }


        // Use this for initialization
        void Start()
        {
            // A NumberOfNPC of zero or less spawns nothing. Every label sits at the origin, so
            // they all overlap.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                // Any SpawnType other than 0, negatives included, takes the TextMesh branch.
                if (SpawnType == 0) {
                    // Add Text Mesh Pro Component
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96; 
                    textMeshPro.text = "@"; 
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else { 
                    // Add Normal Text Mesh Component
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // TheFont must be assigned when SpawnType is not 0, because its material is
                    // read here before the font is set.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }
    }
}
