/*
 * Leaves the remote console server disabled: Awake only logs a notice, and the port and NAT fields
 * are not read.
 */
using UnityEngine;

namespace FlyingWormConsole3 {
  public class ConsoleProRemoteServer : MonoBehaviour {
    public bool useNATPunch;
    public int port = 51000;

    public void Awake() {
      Debug.Log("Console Pro Remote Server is disabled in release mode, please use a Development build or define DEBUG to use it");
    }
  }
}
