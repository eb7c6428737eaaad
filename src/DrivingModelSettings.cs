/*
 * An empty ScriptableObject type with no fields or behavior.
 */
using UnityEngine;

public class DrivingModelSettings : ScriptableObject {
}
