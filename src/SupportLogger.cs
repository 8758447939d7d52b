/*
 * Creates one persistent "PunSupportLogger" object that carries a SupportLogging component with
 * this LogTrafficStats setting. The name lookup in Start keeps a second copy from being made on
 * later scene loads.
 */
using UnityEngine;

#nullable disable
public class SupportLogger : MonoBehaviour
{
  public bool LogTrafficStats = true;

  public void Start()
  {
    if ((Object) GameObject.Find("PunSupportLogger") != (Object) null)
      return;
    GameObject gameObject = new GameObject("PunSupportLogger");
    Object.DontDestroyOnLoad((Object) gameObject);
    gameObject.AddComponent<SupportLogging>().LogTrafficStats = this.LogTrafficStats;
  }
}
