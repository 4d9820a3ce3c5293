/*
 * Declares a component type with no fields or behaviour.
 */
using UnityEngine;

public class TalroTorAnimationContrller : MonoBehaviour {
}
