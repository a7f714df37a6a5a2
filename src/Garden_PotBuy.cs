using UnityEngine;
using Syderex.CodeExtensions;

/// <summary>
/// No behaviour; both Unity callbacks are empty.
/// </summary>
public class Garden_PotBuy : MonoBehaviour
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
