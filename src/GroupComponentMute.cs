/*
 * Each frame, copies the manager's muted state for the chosen mute type onto the sibling
 * GroupComponent.
 */
using Fabric;
using UnityEngine;

[RequireComponent(typeof(GroupComponent))]
public class GroupComponentMute : MonoBehaviour
{
	private GroupComponent _group;

	public AudioMuteManager.MuteType _Type;

	private void Awake()
	{
		_group = GetComponent<GroupComponent>();
	}

	private void Update()
	{
		// Polled every frame, so mute changes apply by the next Update.
		_group.Mute = AudioMuteManager.GetMutedState(_Type);
	}
}
