/*
 * Creates one persistent "PunSupportLogger" object that carries a SupportLogging component with
 * this LogTrafficStats setting. The name lookup in Start keeps a second copy from being made on
 * later scene loads.
 */
using UnityEngine;

public class SupportLogger : MonoBehaviour
{
  public bool LogTrafficStats = true;

  public void Start()
  {
    if (GameObject.Find("PunSupportLogger") != null)
      return;
    GameObject loggerObject = new GameObject("PunSupportLogger");
    DontDestroyOnLoad(loggerObject);
    loggerObject.AddComponent<SupportLogging>().LogTrafficStats = LogTrafficStats;
  }
}
