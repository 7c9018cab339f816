using UnityEngine;

/// <summary>
/// Marker component that PlayerListener looks for to tell feet apart from other colliders.
/// </summary>
public class CharacterFoot : MonoBehaviour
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
