/*
 * Places a floating player panel over each car on screen. Each late frame, it makes one hidden
 * panel per connected player who has a car and a name. Depending on `_Mode`, it shows the panel
 * once at the start of the event, or each time that car's lap-time index moves past zero. Every
 * frame it moves each panel to its car's anchor point as seen through the main camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class InWorldRaceHUD : MonoBehaviour 
{
	public enum Mode
	{
		StartOfEvent,
		OnLapChange
	}

	public Mode _Mode;
	public PlayerUIGroup _TemplateItem;

	/// <summary>
	/// Holds the canvas reference resolution with z set to 0. Multiplying by it turns a viewport
	/// point into canvas units and flattens the depth away.
	/// </summary>
	private Vector3 _canvasScale;

	private class PlayerHUDInfo
	{
		public PlayerUIGroup _Hud;
		public int _LastLap;

		public bool	_Shown;
	}	

	private Dictionary<Player,PlayerHUDInfo>	_playerHUDs = new Dictionary<Player, PlayerHUDInfo>();

	// Use this for initialization
	void Awake () 
	{
		var scaler = base.GetComponentInParent<UnityEngine.UI.CanvasScaler>();

		float targetAspect = 16.0f / 9.0f;

		if(CameraManager.Instance != null && CameraManager.Instance.MainCamera)
		{
			targetAspect = CameraManager.Instance.MainCamera.aspect;
		}
		
		_canvasScale = new Vector3(scaler.referenceResolution.x, scaler.referenceResolution.y, 0);

		_TemplateItem.gameObject.SetActive(false);

	}

	
	// Update is called once per frame
	void LateUpdate () 
	{
		if(Track.Instance)
		{
			foreach(Player p in PlayerManager.Instance.ConnectedPlayers)
			{
				Player player = p;
				if(player.HasCar && string.IsNullOrEmpty(player.Name) == false)
				{
					// Each panel is made once per player, with its show timeline rewound to time 0
					// and left inactive until one of the mode checks below shows it.
					if(_playerHUDs.ContainsKey(player) == false)
					{

						var go = GameObjectUtils.InstantiateAndAttach(_TemplateItem.gameObject, this.gameObject, false );
						go.SetActive(true);
						var info = new PlayerHUDInfo();
						info._Hud = go.GetComponent<PlayerUIGroup>();
						info._LastLap = 0;	

						info._Hud._ShowTimeline.GotoTime(0);
						go.SetActive(false);
						_playerHUDs[player] = info;
					}

					var hud = _playerHUDs[player];

					// `_LastLap` is updated after these checks, so a lap change shows the panel
					// for one frame's comparison only.
					if(_Mode == Mode.OnLapChange && hud._LastLap != player._Car._LapLogic.currentLapTimeIndex && player._Car._LapLogic.currentLapTimeIndex > 0)
					{
						hud._Hud.Initialise(player, null);
						hud._Hud._ShowTimeline.Play();
						hud._Hud.gameObject.SetActive(true);
					}
					if(_Mode == Mode.StartOfEvent && hud._Shown == false)
					{
						hud._Hud.Initialise(player, null);
						hud._Hud._ShowTimeline.Play();
						hud._Hud.gameObject.SetActive(true);
						hud._Shown = true;
					}
					hud._LastLap = player._Car._LapLogic.currentLapTimeIndex;

					Vector3 pos = CameraManager.Instance.MainCamera.WorldToViewportPoint(player._Car._UIAnchorPoint.transform.position);

					// Example with a 1920x1080 reference: viewport (0.75, 0.5) scales to (1440,
					// 540). Subtracting half the resolution, (960, 540), gives a local position of
					// (480, 0) from the canvas centre.
					pos.Scale(_canvasScale);
					
					hud._Hud.transform.localPosition = ( pos - (_canvasScale * 0.5f) );
				}
			}
		}
	}
	

}
