/*
 * Keeps its object alive across scene loads from Start onward.
 */
using UnityEngine;


public class UI_MainFrame : MonoBehaviour 
{

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
