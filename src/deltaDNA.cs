using UnityEngine;

/// <summary>
/// Empty component with no behaviour, kept only as an attachable placeholder.
/// </summary>
public class deltaDNA : MonoBehaviour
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
