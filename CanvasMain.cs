using UnityEngine;

/// <summary>
/// Empty component that only marks the main canvas object.
/// </summary>
public class CanvasMain : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
