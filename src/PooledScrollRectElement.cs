/*
 * Base for pooled list rows. Setup receives a row index together with the full data list.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PooledScrollRectElement<T> : MonoBehaviour {
  public abstract void Setup(int placement, List<T> allData);
}
