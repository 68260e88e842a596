/*
 * Reconnects to a game that may still be running. CheckIfGameRunnig stores the GameData and starts
 * a coroutine that opens a fresh Socket.IO connection every three seconds until the Connect event
 * arrives. On connect it emits a reconnect request for the stored table and room. The server's
 * reconnect reply decides whether the in-game scene is loaded with IsReconnecting set, and either
 * way the connection is closed and the object destroys itself.
 */
using System;

using System.Collections;
using System.Collections.Generic;

using BestHTTP.SocketIO3;
using BestHTTP.SocketIO3.Events;
using BestHTTP.JSON;
using UnityEngine;

namespace Rummy
{
    public class CheckPreviousRunningGames : MonoBehaviour
    {
        private SocketManager socketManager;
        /// <summary>
        /// Only OnServerConnect sets this, and it is what ends the retry loop in
        /// WaitAndConnectSocket.
        /// </summary>
        private bool isConnectedToSocket = false; 
        GameData gameData;

        public void CheckIfGameRunnig(GameData game) {
            gameData = game;
            StartCoroutine(WaitAndConnectSocket());
        }

        private void OnDestroy()
        {
            CloseConnection();
        }

        void DisconnectAndDestroy()
        {
            // When a socket existed, destruction is delayed three seconds after Close; with no
            // socket it happens at once.
            if (CloseConnection())
            {
                Destroy(this.gameObject, 3);
            }
            else
            {
                Destroy(this.gameObject);
            }
        }

        private bool CloseConnection()
        {
            if (socketManager != null)
            {
                socketManager.Close();
                return true;
            }
            return false;
        }

        IEnumerator WaitAndConnectSocket()
        {
            while (!isConnectedToSocket)
            {
                Connect();
                yield return new WaitForSeconds(3);

            }
            yield return new WaitForEndOfFrame();

        }

        void Connect()
        {
            // Each attempt closes and drops the previous manager first, so only the newest
            // connection is kept.
            if (socketManager != null)
            {
                socketManager.Close();
            }
            socketManager = null;
            var options = new SocketOptions();
            options.Timeout = new TimeSpan(0, 0, 4);
            // Reconnection and AutoConnect are off, so retries come only from the coroutine and
            // the connection starts only at Open.
            options.Reconnection = false;
            options.AutoConnect = false;
            options.ReconnectionDelayMax = new TimeSpan(0, 0, 4);
            options.QueryParamsOnlyForHandshake = true;

            var query = new Dictionary<string, string>();
            query.Add("token", PlayerDataManager.GetPlayerGameDetails().userToken);
            query.Add("playerId", PlayerDataManager.GetPlayerGameDetails().userId);
            options.AdditionalQueryParams = new PlatformSupport.Collections.ObjectModel.ObservableDictionary<string, string>(query);

            socketManager = new SocketManager(GameConstants.Get_Socket_URL(gameData.roomData.gameMode), options);
            socketManager.Socket.On<ConnectResponse>(SocketIOEventTypes.Connect, OnServerConnect);
            socketManager.Socket.On<object>(GameConstants.GetResponseEvent(SocketEvents.ON_RECONNECTED), OnReconnected);

            socketManager.Open();
        }

        void OnServerConnect(ConnectResponse resp)
        {
            isConnectedToSocket = true;
            SendReconnectRequest();
        }

        private void SendReconnectRequest()
        {
            var data = new reconnectionRequest(PlayerDataManager.GetPlayerGameDetails().userId, gameData._socketTableId, gameData.roomData.roomId);
            // LitJson serialises the request, and BestHTTP's Json.Decode turns that string back
            // into an object, so Emit sends structured data rather than one JSON string.
            var jsonData = LitJson.JsonMapper.ToJson(data);
            var decodedData = Json.Decode(jsonData);
            socketManager.Socket.Emit(GameConstants.GetRequestEvent(RequestEvents.RECONECT_REQUEST), decodedData);
        }


        void OnReconnected(object responseObject) {
            // Matching is a case-insensitive substring test on the stringified payload. Any other
            // reply counts as a failed reconnect.
            if (JsonUtility.ParseIntoString(responseObject).ToLower().Contains("reconnect success"))
            {
                OnRoomUpdated(true);
            }
            else {
                OnRoomUpdated(false);
            }

        }
  
        void OnRoomUpdated(bool isReconnected) {
            // The scene is loaded only when the main menu controller exists, but the connection is
            // torn down in every case.
            if (isReconnected && MainMenuController.instance != null) {
                var data = gameData;
                data.IsReconnecting = true;
                SceneManager.instance.LoadScene(Scenes.InGame,data);
            }
            DisconnectAndDestroy();

        }
    }
}
