/*
 * Disables or destroys its own object DisableTime seconds after each enable.
 */
using System.Collections;
using UnityEngine;

public class Fx_ParticleManager : MonoBehaviour
{
    public bool isDestroy;
    public float DisableTime = 1;
    
    private GameObject go;
 
    /// <summary>
    /// OnEnable runs on every reactivation, so a reused effect restarts its timer each time it is
    /// shown.
    /// </summary>
    void OnEnable()
    {
        this.go = this.gameObject;
        StartCoroutine( this.DisableFx() );
    }
 
    IEnumerator DisableFx()
    {
        yield return new WaitForSeconds( this.DisableTime );
        if( this.isDestroy == true )
            Destroy( this.gameObject );
        else
            go.SetActive( false );
    }
}
