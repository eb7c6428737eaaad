/*
 * Marker component holding one public float, _Speed.
 */
using UnityEngine;

public class RespotPoint : MonoBehaviour
{
	public float _Speed;
}
