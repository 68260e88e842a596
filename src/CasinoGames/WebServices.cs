/*
 * Sends HTTP requests through a single persistent component and hands each result to the request's
 * callback. SendWebRequest builds a UnityWebRequest from RequestParameters as a raw JSON POST, a
 * GET, a texture GET or a form POST. It sets the timeout, stores the request on the APIRequests
 * object, starts the WaitForServerResponse coroutine and returns the key, request and coroutine as
 * APIDetails. The coroutine checks reachability, adds a bearer token, waits for completion, builds
 * a ResponseData carrying an error message or a texture, invokes the callback and then disposes
 * the request.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using CasinoGames;

namespace CasinoGames
{
    public class WebServices : MonoBehaviour
    {
        public static WebServices instance;

        public const string DEFAULT_ERROR = "Server response not found";
        public const string No_Internet_Error = "Internet connection not available";

        private void Awake()
        {
            // The first instance becomes the shared one and survives scene loads; any later copy
            // destroys its own GameObject.
            if (instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                instance = this;
                DontDestroyOnLoad(this);
            }
        }

        /// <summary>
        /// Method invoked to send request to server
        /// </summary>
        /// <param name="requestParameters"></param>
        public APIDetails SendWebRequest(RequestParameters requestParameters)
        {
            APIRequests requestData = new APIRequests(requestParameters);
            // The coroutine is created before webRequest is set; this works because an iterator's
            // body does not run until StartCoroutine advances it below.
            IEnumerator serverResponse = WaitForServerResponse(requestData);

            UnityWebRequest unityWebRequest = null;
            if (requestData.requestMethod == WebRequestMethod.Post)
            {
                // A missing body is sent as an empty JSON object.
                if (requestData.requestData == null)
                    requestData.requestData = "{}";

                unityWebRequest = UnityWebRequest.PostWwwForm(requestData.url, "POST");
                // The form handler is replaced with a raw JSON body, encoded as UTF-8.
                UploadHandlerRaw uploadhandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(((string)requestData.requestData).ToCharArray()));
                uploadhandler.contentType = "application/json";
                unityWebRequest.uploadHandler = (UploadHandler)uploadhandler;

            }

            else if (requestData.requestMethod == WebRequestMethod.Get)
            {
                unityWebRequest = UnityWebRequest.Get(requestData.url);
            }

            else if (requestData.requestMethod == WebRequestMethod.GetTexture)
            {
                unityWebRequest = UnityWebRequestTexture.GetTexture(requestData.url);
                // This call comes before requestParameters.timeOut is read below.
                requestParameters.SetTimeOutTimer(120);
            }
            else
            {
                // Any other method expects requestData to be a WWWForm; the cast throws otherwise.
                unityWebRequest = UnityWebRequest.Post(requestData.url, (WWWForm)requestData.requestData);
            }


            unityWebRequest.timeout = requestParameters.timeOut;

            //Constructing mai api details 
            APIDetails apiDetails = new APIDetails(requestData.requestKey, unityWebRequest, serverResponse);

            requestData.webRequest = unityWebRequest;
            StartCoroutine(serverResponse);

            return apiDetails;
        }

        /// <summary>
        /// Its a iEnumerator method which waits until we recieve a response from the server 
        /// </summary> 
        private IEnumerator WaitForServerResponse(APIRequests request)
        {
            //we block all the untrusted and un needed request if internet not available
            if (!IsInternetAvailable())
            {
                // Without network reachability the callback gets an empty body and the no-internet
                // message, and the request is never sent.
                request.callbackMethod?.Invoke(new ResponseData(request.requestKey, "", No_Internet_Error));
                yield break;
            }

            // Image downloads are sent without the Authorization header.
            if (request.requestKey != RequestKey.IMAGE_RESPONSE)
                request.webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerDataManager.GetPlayerGameDetails().userToken);

            yield return request.webRequest.SendWebRequest();

            if (request.callbackMethod != null)
            {

                string errorMessage = "";
                // Texture results always carry an empty error message; a failure shows only as a
                // null texture.
                if (request.requestMethod == WebRequestMethod.GetTexture)
                {
                    ResponseData responseData = new ResponseData(request.requestKey, "", errorMessage);
                    if (!request.webRequest.isNetworkError && !request.webRequest.isHttpError)
                    {
                        responseData.downloadedTexture = ((DownloadHandlerTexture)request.webRequest.downloadHandler).texture;
                    }
                    else
                    {
                        responseData.downloadedTexture = null;
                    }
                    request.callbackMethod?.Invoke(responseData);
                }
                else
                {

                    // An empty body takes Unity's error text or DEFAULT_ERROR; a body that does
                    // not start with { or [ gets DEFAULT_ERROR but is still passed on.
                    if (string.IsNullOrEmpty(request.webRequest.downloadHandler.text))
                    {
                        if (!string.IsNullOrEmpty(request.webRequest.error))
                        {
                            errorMessage = request.webRequest.error;
                        }
                        else
                        {
                            errorMessage = DEFAULT_ERROR;

                        }
                    }
                    else if (!request.webRequest.downloadHandler.text.IsValidJson())
                    {
                        errorMessage = DEFAULT_ERROR;

                    }
                    request.callbackMethod?.Invoke(new ResponseData(request.requestKey, request.webRequest.downloadHandler.text, errorMessage));
                }
            }
            // Disposal comes after the callback, so the callback can still read the request but
            // must not keep it.
            request.webRequest.Dispose();
            request.webRequest = null;
        }
        /// <summary>
        /// to determine internet is available
        /// </summary>
        public bool IsInternetAvailable()
        {
            // This only reports whether the device has a network route, not whether the server can
            // be reached.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return false;
            }
            return true;
        }

        public void Abort(APIDetails apiDetails)
        {

        }
    }
}
