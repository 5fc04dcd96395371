/*
 * A MonoBehaviour whose Awake is empty, so it adds no behavior.
 */
using UnityEngine;

public class AdNooze : MonoBehaviour 
{

  void Awake ()
  {

  }
}
