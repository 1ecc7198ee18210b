/*
 * Tracks which controller a single player is using and keeps Rewired joystick assignment in step
 * with how many players are active. Initialize sets the singleplayer context, enables or disables
 * the keyboard per platform, and subscribes to Rewired's connect, disconnect and
 * last-active-controller events, which OnDestroy removes again. Two paths feed ControllerChanged:
 * a per-frame poll for a button press on the last active controller, and Rewired's last-active
 * callback, and both do nothing outside singleplayer. ControllerChanged stores the controller in
 * the static CurrentController and raises OnInputDetected. The public assignment methods clear
 * players' controllers and let Rewired reassign joysticks, allowing one per player when more than
 * one is playing.
 */
using System;
using Rewired;
using Rewired.Integration.UnityUI;
using Rewired.Platforms.Switch;
using UnityEngine;
using UnityEngine.EventSystems;

public class DetectInput : MonoBehaviour 
{
	public static Action<AxisEventData> OnAxisEventSent;
	/// <summary>
	/// Raised from ControllerChanged with the new controller's type; it is null-checked first, so
	/// having no subscriber is fine.
	/// </summary>
	public static Action<ControllerType> OnInputDetected;
	public static Action OnSwitchGameResumed;

	/// <summary>
	/// Written only on tvOS in ControllerChanged: true when the new joystick's hardware type GUID
	/// equals siriRemoteGuid, false for any other controller.
	/// </summary>
	public static bool UsingAppleTVRemote
	{
		get;
		private set;
	}

	public static Controller CurrentController
	{
		get;
		private set;
	}

	/// <summary>
	/// False before any controller has been detected and for mouse or other controller types.
	/// </summary>
	public static bool ShowSelected
	{
		get 
		{ 
			return CurrentController != null && ( CurrentController.type == ControllerType.Joystick || CurrentController.type == ControllerType.Keyboard );
		}
	}

	/// <summary>
	/// While this is Multiplayer, both activity paths return early, so only a newly connected
	/// joystick can change CurrentController.
	/// </summary>
	public static InputContext PlayerInputContext
	{
		get;
		private set;
	}
	public enum InputContext
	{
		Singleplayer,
		Multiplayer
	}

	private bool showLogs;

	private NintendoSwitchInputManager nintendoSwitchInputManager;

	// apple remote
	private string siriRemoteGuid = "bc043dba-df07-4135-929c-5b4398d29579";

	
	public void Initialize() 
	{
		if( !RektBuildParameters.DEBUG_BUILD ) 
		{
			showLogs = false;
		}
		
		PlayerInputContext = InputContext.Singleplayer;

		// In the editor and standalone builds the keyboard joins player 0; elsewhere it is
		// disabled so keys never count as input.
		if( PlatformDependent.Editor || PlatformDependent.StandAlone )
		{
			// add keyboard controller
			ReInput.players.GetPlayer(0).controllers.AddController( ControllerType.Keyboard, 0, true );
		}
		else
		{
			// disable keyboard controller
			ReInput.controllers.Keyboard.enabled = false;
		}

		nintendoSwitchInputManager = GetComponent<NintendoSwitchInputManager>();

		if( nintendoSwitchInputManager == null )
		{
			Debug.Log( "DetectInput - NintendoSwitchInputManager not found." );
		}

		SubscribeEvents();
	}

	public void AssignAllJoysticks() 
	{
		Log("AssignAllJoysticks");

		// Joysticks already owned by a player stay where they are; each free one goes to the first
		// player without a joystick.
		foreach( Joystick joystick in ReInput.controllers.Joysticks ) 
		{
			// any joysticks already assigned?
			if( ReInput.controllers.IsJoystickAssigned( joystick ) ) continue;

			AssignJoystickToNextOpenPlayer( joystick );
		}
	}

	public void ClearAllControllersFromAllPlayers() 
	{
		Log("ClearAllControllersFromAllPlayers");

		// clear all non-exclusive controllers from players
		foreach( Player player in ReInput.players.Players ) 
		{	
			// Players holding no joystick are skipped entirely, so a keyboard-only player keeps
			// its controllers.
			if( player.controllers.joystickCount > 0 ) 
			{
				player.controllers.ClearAllControllers();
			}
		}
	}

	public void SetPlayerInputContext( InputContext context ) 
	{
		// Setting the current context again returns before logging or updating anything.
		if( PlayerInputContext == context ) return;

		Log("SetPlayerInputContext " + PlayerInputContext + " > " + context );

		PlayerInputContext = context;

		UpdatePlayerInputContext();
	}

	public void SetActivePlayerCount( int playerCount ) 
	{
		Log("SetActivePlayerCount playerCount " + playerCount );

		// enable players
		for( int i = 0; i < ReInput.players.Players.Count; i++ ) 
		{
			// Example: with four players and playerCount 2, players 0 and 1 play and players 2 and
			// 3 do not; playerCount 0 disables every player.
			ReInput.players.Players[i].isPlaying = ( i < playerCount );
		}

		// only allow 1 joystick per player when multiplayer
		if( playerCount == 1 ) 
		{
			ReInput.configuration.maxJoysticksPerPlayer = 10;
		}
		else 
		{
			ReInput.configuration.maxJoysticksPerPlayer = 1;
		}

		// assign joysticks
		AutoAssignAllJoysticks();
	}

	public void AutoAssignAllJoysticks() 
	{
		// Clearing first lets auto-assignment redistribute every joystick under the
		// maxJoysticksPerPlayer just set, instead of keeping earlier assignments.
		ClearAllControllersFromAllPlayers();

		ReInput.controllers.AutoAssignJoysticks();
	}

	private void Update() 
	{
		CheckForButtonPressOnLastActiveController();
	}

	private void CheckForButtonPressOnLastActiveController()
	{
		if( PlayerInputContext != InputContext.Singleplayer ) return;

		Controller lastActiveController = ReInput.controllers.GetLastActiveController();

		if( lastActiveController == null ) return;
		
		// check for any new input on the last active controller
		if( lastActiveController != CurrentController && lastActiveController.GetAnyButtonDown() ) 
		{
			ControllerChanged( lastActiveController );
		}
	}

	private void HandleActiveControllerChangedDelegate( Controller controller )
	{
		Log( "HandleActiveControllerChangedDelegate " + controller.name + " " + controller.type );

		if( PlayerInputContext != InputContext.Singleplayer ) return;

		// Keyboard and mouse activity is dropped here; a keyboard can still take over through the
		// button-press poll in Update.
		if( controller.type == ControllerType.Mouse || controller.type == ControllerType.Keyboard ) return;

		ControllerChanged( controller );
	}

	private void ControllerChanged( Controller controller )
	{
		Log( "ControllerChanged " + controller.name  + " " + controller.type );

		// if not standalone then don't switch to keyboard
		if( !PlatformDependent.StandAlone && controller.type == ControllerType.Keyboard ) return;

		CurrentController = controller;

		if( PlatformDependent.tvOS )
		{  
			if( controller.type == ControllerType.Joystick && ( controller as Joystick ).hardwareTypeGuid == new Guid( siriRemoteGuid ) ) 
			{
				UsingAppleTVRemote = true;
			
				// The true argument removes this controller from any other player, so player 0
				// holds it alone.
				ReInput.players.GetPlayer(0).controllers.AddController( CurrentController, true );
			}
			else 
			{
				UsingAppleTVRemote = false;
			}
		}

		if( OnInputDetected != null ) OnInputDetected( CurrentController.type );
	}

	private void AssignJoystickToNextOpenPlayer( Joystick joystick ) 
	{
		Log("AssignJoystickToNextOpenPlayer " + joystick.name );

		// assign joysticks to new players
		foreach( Player player in ReInput.players.Players ) 
		{	
			// if the player has a controller already then skip
			if( player.controllers.joystickCount > 0 ) continue;

			Log("Adding joystick (" + joystick.name + ") to player: " + player.id );

			// assign
			player.controllers.AddController( joystick, true );

			break;
		}
	}

	private void OnControllerConnected( ControllerStatusChangedEventArgs args )
	{
		Log("OnControllerConnected " + args.name + " " + args.controllerType );

		// joystick
		if( args.controllerType != ControllerType.Joystick ) return;

		Joystick joystick = ReInput.controllers.GetJoystick( args.controllerId );

		// error
		if( joystick == null ) return;

		// skip apple tv remote
		if( joystick.hardwareTypeGuid == new Guid( siriRemoteGuid ) ) return;

		// auto assign
		ReInput.controllers.AutoAssignJoystick( joystick );

		// ControllerChanged has no context check, so a new joystick becomes CurrentController even
		// in Multiplayer.
		ControllerChanged( joystick );
	}

	private void OnControllerDisconnected( ControllerStatusChangedEventArgs args )
	{
		Log("OnControllerDisconnected " + args.name + " " + args.controllerType );
	}

	private void OnControllerPreDisconnect( ControllerStatusChangedEventArgs args )
	{
		Log("OnControllerPreDisconnect " + args.name + " " + args.controllerType );
	}

	private void UpdatePlayerInputContext()
	{
		Log("UpdatePlayerInputContext " );
	}

	public void ShowControllerApplet( int playerCount )
	{
		// Counts players in AllPlayers holding at least one joystick; example: two such players
		// with playerCount 3 gives 2 < 3, so the early return is skipped.
		int playersWithJoystick = 0;

		foreach( Player player in ReInput.players.AllPlayers )
		{
			// check for assigned controllers
			int joystickCount = 0;

			foreach( Controller controller in player.controllers.Controllers ) 
			{
				if( controller.type == ControllerType.Joystick ) 
				{
					joystickCount++;
				}
			}

			if( joystickCount > 0 )
			{
				playersWithJoystick++;
			}
		}

		Log("ShowControllerApplet playersWithJoystick " + playersWithJoystick + " playerCount " + playerCount );

		if( playersWithJoystick >= playerCount )
		{
			return;
		}
	}

	private void SubscribeEvents() 
	{
		ReInput.ControllerConnectedEvent += OnControllerConnected;
		ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
		ReInput.ControllerPreDisconnectEvent += OnControllerPreDisconnect;

		ReInput.controllers.AddLastActiveControllerChangedDelegate( HandleActiveControllerChangedDelegate );
	}

	private void UnsubscribeEvents() 
	{
		ReInput.ControllerConnectedEvent -= OnControllerConnected;
		ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
		ReInput.ControllerPreDisconnectEvent -= OnControllerPreDisconnect;

		// Removal of the delegate is skipped when ReInput is not ready or controllers is null,
		// while the event unsubscriptions above run regardless.
		if( ReInput.isReady && ReInput.controllers != null )
		{
			ReInput.controllers.RemoveLastActiveControllerChangedDelegate( HandleActiveControllerChangedDelegate );
		}
	}

	private void OnDestroy()
	{
		UnsubscribeEvents();
	}

	private void Log( string s ) 
	{
		// Messages carry a "DetectInput - " prefix; Initialize sets showLogs false outside debug
		// builds.
		if( showLogs ) 
		{
			Debug.Log( "DetectInput - " + s );
		}
	}
}
