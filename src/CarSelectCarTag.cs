/*
 * Has no members; being present on a GameObject is all it carries.
 */
using UnityEngine;

public class CarSelectCarTag : MonoBehaviour
{
}
