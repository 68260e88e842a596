/*
 * Keeps one Socket.IO connection for the lobby. Connect builds it with the player's token, id and
 * location as query parameters, and a polling coroutine re-creates it after a disconnect or lost
 * internet. The connect, disconnect and admin-value callbacks only append entries to a shared
 * list. HandleSocketResponse, run every half second by InvokeRepeating, takes one entry at a time
 * off that list and acts on it inside Unity's update loop. The online-player count skips the list
 * and is written straight into a static field. Private-table requests go through a coroutine that
 * waits for the socket to open before emitting, and a newer request cancels the one still waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP.JSON;
using BestHTTP.SocketIO3;
using BestHTTP.SocketIO3.Events;
using Newtonsoft.Json;
using UnityEngine;
namespace Rummy {
	public class LobbySocketController : MonoBehaviour {
		/// <summary>
		/// Assigned in Awake, so it points at the most recently awakened controller.
		/// </summary>
		public static LobbySocketController instance;

		private SocketManager socketManager;
		/// <summary>
		/// Gates HandleSocketResponse, which processes queued entries only while this is true.
		/// ConnectSocket sets it and DisconnectSocket clears it.
		/// </summary>
		private bool isSocketConnected = false;
		/// <summary>
		/// Holds the real plus fake count from the latest count event, and stays 0 until the first
		/// one arrives.
		/// </summary>
		public static long ONLINE_PLAYERS = 0;
		
		/// <summary>
		/// First-in, first-out queue filled by socket callbacks and drained one entry per
		/// HandleSocketResponse call.
		/// </summary>
		private List<SocketResponse> socketResponse = new List<SocketResponse>();

		private void Awake () {
			instance = this;
		}

		private void Start () {
			ConnectSocket ();
		}

		/// <summary>
		/// Undoes ConnectSocket: stops processing, closes the manager, cancels the polling invoke
		/// and unregisters the connection-loss callback. Entries already queued stay in the list.
		/// </summary>
		public void DisconnectSocket () {
			isSocketConnected = false;
			socketManager?.Close ();
			CancelInvoke ("HandleSocketResponse");
			InternetCheckRoutine.instance.UnRegister (InternetConnectionLostRoutine);
		}

		public void ConnectSocket () {
			isSocketConnected = true;
			Connect ();
			// The check keeps repeated ConnectSocket calls from stacking a second repeating
			// invoke, which would run HandleSocketResponse twice per interval.
			if (!IsInvoking ("HandleSocketResponse")) {
				InvokeRepeating ("HandleSocketResponse", 0.5f, 0.5f);
			}
			InternetCheckRoutine.instance.Register (InternetConnectionLostRoutine);
		}

		/// <summary>
		/// Unregistering stops the internet checker from calling back into this destroyed
		/// component.
		/// </summary>
		void OnDestroy () {
			InternetCheckRoutine.instance.UnRegister (InternetConnectionLostRoutine);
			if (socketManager!=null) {
				socketManager.Socket.Disconnect ();
			}
		}

		/// <summary>
		/// Closes the old manager and starts the reconnect loop. Nothing happens if no manager was
		/// ever created.
		/// </summary>
		void InternetConnectionLostRoutine () {
			if (socketManager!=null) {
				socketManager.Close ();
				Reconnect ();
			}
		}

		/// <summary>
		/// Set while WaitForReconnection runs, so Reconnect never starts a second copy.
		/// </summary>
		bool isReConnectRoutineRunning = false;
		void Reconnect () {
			if (!isReConnectRoutineRunning) {
				StartCoroutine (WaitForReconnection ());
			}
		}

		/// <summary>
		/// Polls once a second until the socket reports open, with no upper limit. counter starts
		/// at 5 and is incremented before the check, so Connect first runs when it reaches 10 (the
		/// fifth poll), then at 15, 20 and so on.
		/// </summary>
		IEnumerator WaitForReconnection () {
			isReConnectRoutineRunning = true;
			int counter = 5;
			bool isConnected = false;
			while (!isConnected) {
				counter++;
				if (socketManager!=null && socketManager.Socket.IsOpen) {
					isConnected = true;
					break;
				} else {
					if (counter % 5 == 0) {
						Connect ();
					}
				}
				yield return new WaitForSeconds (1f);
			}
			isReConnectRoutineRunning = false;
		}

		/// <summary>
		/// Always closes any previous manager and builds a fresh one, so each manager gets its
		/// handlers exactly once. Built-in reconnection is off because WaitForReconnection does the
		/// retrying. AutoConnect is off so every handler is attached before Open on the last line.
		/// </summary>
		void Connect () {
			if (socketManager!=null) {
				socketManager.Close ();
			}
			socketManager = null;
			var options = new SocketOptions ();
			options.Timeout = new TimeSpan (0, 0, 4);
			options.Reconnection = false;
			options.AutoConnect = false;
			options.ReconnectionDelayMax = new TimeSpan (0, 0, 4);
			options.QueryParamsOnlyForHandshake = true;
			options.AdditionalQueryParams = new PlatformSupport.Collections.ObjectModel.ObservableDictionary<string, string> (new Dictionary<string, string> {
				{ "token", PlayerDataManager.GetPlayerGameDetails ().userToken },
				{ "playerId", PlayerDataManager.GetPlayerGameDetails ().userId },
				{ "location",GameConstants.LAT_LONG_LOCATION }
			});
			// The socket URL is the one for the private-table game mode.
			socketManager = new SocketManager (GameConstants.Get_Socket_URL (GameMode.PrivateTable), options);
			socketManager.Socket.On<ConnectResponse> (SocketIOEventTypes.Connect, OnServerConnect);
			socketManager.Socket.On (SocketIOEventTypes.Disconnect, OnServerDisconnect);
			socketManager.Socket.On<object> (SocketIOEventTypes.Error, OnError);
			
			socketManager.Socket.On<object> (GameConstants.GetResponseEvent(SocketEvents.ON_PRIVATE_ROOM_DETAILS_FOUND), OnPrivateRoomDetailsFound);
			socketManager.Socket.On<OnlinePlayers>(GameConstants.GetResponseEvent(SocketEvents.ONLINE_PLAYER_COUNT),OnlinePlayersCountFound);
			socketManager.Socket.On<object> (GameConstants.GetResponseEvent (SocketEvents.ON_ADMIN_VALUES_CHANGED), OnAdminValuesChanged);
			socketManager.Open ();
		}

		/// <summary>
		/// Payload of the online-count event, in which either count may be missing. GetTotal treats
		/// a null count as 0, so real 12 with fake null gives 12.
		/// </summary>
		[System.Serializable]
		public class OnlinePlayers {
			public int? realOnlinePlayerCount;
			public int? fakeOnlinePlayerCount;

			public int GetTotal()
			{
				int total = 0;
				if (realOnlinePlayerCount != null)
				{
					total += realOnlinePlayerCount.Value;
				}

				if (fakeOnlinePlayerCount != null)
				{
					total += fakeOnlinePlayerCount.Value;
				}

				return total;
			}
		}

		/// <summary>
		/// Runs straight from the socket callback and bypasses the queue.
		/// </summary>
		void OnlinePlayersCountFound (OnlinePlayers m_OnlinePlayers) {
			ONLINE_PLAYERS = m_OnlinePlayers.GetTotal();
		}

		/// <summary>
		/// Handles at most one entry per call. With the 0.5 s interval, a burst of three events
		/// takes about 1.5 s to clear.
		/// </summary>
		void HandleSocketResponse () {
			if (isSocketConnected && socketResponse.Count > 0) {
				SocketResponse response = socketResponse[0];
				socketResponse.RemoveAt (0);
				if (response.eventType == SocketEvents.ON_ADMIN_VALUES_CHANGED) {
					GameManager.instance.OnAdminValuesChanged (response.data);
				} else if (response.eventType == SocketEvents.CONNECT) {
					DoLogin ();
				} else if (response.eventType == SocketEvents.DISCONNECT) {
					Reconnect ();
				}
			}
		}

		/// <summary>
		/// The payload is serialized back to a JSON string before queuing, so GameManager receives
		/// text.
		/// </summary>
		void OnAdminValuesChanged (object responseObject) {
			var eventData = JsonUtility.ParseIntoString (responseObject);
			socketResponse.Add (new SocketResponse (SocketEvents.ON_ADMIN_VALUES_CHANGED, eventData));
		}

		void OnPrivateRoomDetailsFound (object responseObject) {
			var eventData = JsonUtility.ParseIntoString (responseObject);
			socketResponse.Add (new SocketResponse(SocketEvents.ON_PRIVATE_ROOM_DETAILS_FOUND,eventData));
		}

		/// <summary>
		/// Login is not emitted here. The CONNECT entry makes HandleSocketResponse call DoLogin on
		/// a later tick.
		/// </summary>
		void OnServerConnect (ConnectResponse connectResp) {
			socketResponse.Add (new SocketResponse (SocketEvents.CONNECT));
		}

		/// <summary>
		/// The login payload is an empty object; the token and player id went with the handshake in
		/// Connect.
		/// </summary>
		void DoLogin () {
			string data = "{}";
			socketManager.Socket.Emit (GameConstants.GetRequestEvent (RequestEvents.DO_LOGIN), new object[] { Json.Decode (data) });
		}

		void OnServerDisconnect () {
			socketResponse.Add (new SocketResponse (SocketEvents.DISCONNECT));
		}

		void OnError (object args) {
			JsonConvert.SerializeObject (args);
		}

		/// <summary>
		/// Only one private-table send can be waiting. Starting another stops the earlier
		/// coroutine, and the earlier request is then never sent.
		/// </summary>
		private IEnumerator privateTableSendRequestRoutine;
		public void SendPrivateTableRequest (string eventName,string dataToSend) {
			if (privateTableSendRequestRoutine!=null) {
				StopCoroutine (privateTableSendRequestRoutine);
			}
			privateTableSendRequestRoutine = WaitAndSendPrivateTableRequest (eventName, dataToSend);
			StartCoroutine (privateTableSendRequestRoutine);
		}

		/// <summary>
		/// Stops the waiting send but leaves the field set.
		/// </summary>
		public void FlushPrivateTableRequests () {
			if (privateTableSendRequestRoutine!=null) {
				StopCoroutine (privateTableSendRequestRoutine);
			}
		}

		/// <summary>
		/// Waits for end of frame, then polls every second while the socket is closed. Every third
		/// failed poll (about 3 s, 6 s, ...) asks for a reconnect. The field is cleared after
		/// emitting, so later calls don't try to stop a finished routine.
		/// </summary>
		IEnumerator WaitAndSendPrivateTableRequest (string eventName,string dataToSend) {
			yield return new WaitForEndOfFrame ();
			int retryCount = 0;
			while (socketManager!=null && !socketManager.Socket.IsOpen) {
				retryCount++;
				if (retryCount>=3) {
					Reconnect ();
					retryCount = 0;
				}
				yield return new WaitForSeconds (1f);
			}
			socketManager.Socket.Emit (eventName, new object[] { Json.Decode (dataToSend) });
			privateTableSendRequestRoutine = null;
		}
	}
}
