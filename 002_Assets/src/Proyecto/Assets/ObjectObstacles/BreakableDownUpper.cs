/*
 * An empty component: adding it gives an object no behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class BreakableDownUpper : MonoBehaviour
{
}
