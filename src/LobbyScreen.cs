/*
 * Drives the lobby screen. Awake builds one player panel per allowed player. InitScreen is called
 * from outside, by LobbyScreenEvents, and fills the event and track displays from EventConfig.
 * Each frame, Update enables the start button once a player has joined, gives panels to the
 * players in grid order, and shows unassigned controllers on the panels left over.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;



public class LobbyScreen : SceneSingleton<LobbyScreen>
{
    public Button _StartButton;
    public PlayerUIGroup _TemplateItem;
    public Timeline _RemoteStateTimeline;
    public IntDebugVariable _DebugNumberOfPlayers;

    private TrackDisplayItem[] _trackDisplayItems;
    private EventDisplayItem[] _eventDisplayItems;
    private List<PlayerUIGroup> _playerUIs = new List<PlayerUIGroup>();

    private int _lastPlayerCount = -1;

    /// <summary>
    /// Cached on first use, so display items added under this object later are not picked up.
    /// </summary>
    private TrackDisplayItem[] TrackDisplayItems{
            get{
                if( _trackDisplayItems == null ){
                    _trackDisplayItems = GetComponentsInChildren<TrackDisplayItem>();
                }

                return _trackDisplayItems;
            }
        }
    private EventDisplayItem[] EventDisplayItems{
            get{
                if( _eventDisplayItems == null ){
                    _eventDisplayItems = GetComponentsInChildren<EventDisplayItem>();
                }

                return _eventDisplayItems;
            }
        }

    protected override void Awake()
    {
        base.Awake();

        // The debug players are added before the panels are built and before the first Update
        // reads the player list.
        PlayerManager.Instance.DebugAddPlayers( _DebugNumberOfPlayers.Value );

        PlayerUIGroup lastItem = _TemplateItem;

        // The template itself is panel 0, and each later panel is cloned from the previous one
        // under the same parent. For a limit of 4 this gives the template plus three copies, so 4
        // entries in _playerUIs.
        for( int i = 0; i < QualityManager.Instance.MaxNumberOfPlayers; i++ ){

            GameObject playerUIObject = lastItem.gameObject;

            if( i != 0 ){
                playerUIObject = GameObjectUtils.InstantiateAndAttach( lastItem.gameObject, lastItem.transform.parent.gameObject, false );
            }

            _playerUIs.Add( playerUIObject.GetComponent<PlayerUIGroup>() );
        }
    }



    public void InitScreen()
    {
        for( int i = 0; i < EventDisplayItems.Length; i++ ){
            // Every event display gets the same event data, indexed by the current game mode's
            // enum value.
            EventDisplayItems[i].Initialise( EventDatas.Instance._EventDatas[(int)EventConfig._GameMode] );
        }

        for( int i = 0; i < TrackDisplayItems.Length; i++ ){
            TrackDisplayItems[i].Initialise( EventConfig._Track );
        }
    }



    void Update()
    {
        // Controller removal and the start button are handled only while the lobby is the current
        // screen; the panel refresh below runs every frame regardless.
        if( UIScreenController.Instance.CurrentScreenKey == "Lobby" ){
            ControllerManager.Instance.CheckForControllerRemoval();
            
            // Selection changes only when the count changes, so UI navigation is not reset every
            // frame. With 0 players the button is disabled and selection cleared; from 1 player up
            // it is enabled and focused.
            if( _lastPlayerCount != PlayerManager.Instance.ConnectedPlayers.Count ){
                
                if( PlayerManager.Instance.ConnectedPlayers.Count > 0 ){
                    _StartButton.interactable = true;

                    EventSystemPrefab.Instance._EventSystem.SetSelectedGameObject( _StartButton.gameObject );
                }
                else{
                    _StartButton.interactable = false;

                    EventSystemPrefab.Instance._EventSystem.SetSelectedGameObject( null );
                }
            }

            _lastPlayerCount = PlayerManager.Instance.ConnectedPlayers.Count;
        }

        int listIndex = 0;
        // Players fill panels from index 0 in grid order; the number of grid-sorted players must
        // not exceed the panel count, MaxNumberOfPlayers.
        foreach( Player p in PlayerManager.Instance.GridSortedPlayers ){
            // prevent delegate overwriting
            Player cashedPlayer = p;
            _playerUIs[listIndex].Initialise( cashedPlayer, cashedPlayer._Controller );

            listIndex++;
        }

        int unassignedControllerIndex = 0;
        // Panels left over show unassigned controllers in order, with no player. For example, 2
        // players and 4 panels give panels 2 and 3 the unassigned controllers 0 and 1.
        while( listIndex < _playerUIs.Count ){
            
            _playerUIs[listIndex].Initialise( null, ControllerManager.Instance.GetUnassignedController( unassignedControllerIndex ) );

            listIndex++;
            unassignedControllerIndex++;
        }
    }
}
