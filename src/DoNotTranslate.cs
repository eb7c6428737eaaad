/*
 * An empty MonoBehaviour component that declares no fields or behaviour.
 */
using UnityEngine;
public class DoNotTranslate : MonoBehaviour
{
}
