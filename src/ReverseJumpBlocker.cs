/*
 * Component that only carries a public reverse flag and has no behaviour.
 */
using UnityEngine;

public class ReverseJumpBlocker : MonoBehaviour {

	public bool reverse;
}
