/*
 * Component with no members beyond MonoBehaviour's.
 */
using UnityEngine;

public class PanelPriceInfo : MonoBehaviour {
}
