/*
 * Wraps HTTP access to a game server whose base URL comes from the RemoteSettings key "ServerURL".
 * One persistent instance starts coroutines that build a UnityWebRequest from base + "/" + path
 * and attach the "Api-Token" header from PlayerPrefs. Each coroutine waits for the request and
 * hands it to the caller's callback inside a using block, so the callback must read the response
 * before it returns. Coin changes stay cached in PlayerPrefs until the server confirms them, and
 * JsonHelper lets JsonUtility read and write top-level arrays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ServerAPI : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys itself, so code elsewhere reaches the server
    /// through ServerAPI.instance.
    /// </summary>
    public static ServerAPI instance;

    /// <summary>
    /// Both Challenge overloads show this panel instead of sending a request when no token is
    /// stored; SetLoginPanel can replace it.
    /// </summary>
    public GameObject login_Pnl;

    /// <summary>
    /// Joined to each request path with a "/". Stays empty until it is read from RemoteSettings.
    /// </summary>
    string server_Link = string.Empty;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // Keeps this object alive across scene loads, so requests in flight and their
            // coroutines survive scene changes.
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    void Start()
    {
        server_Link = RemoteSettings.GetString("ServerURL", string.Empty);
    }
    public void Post(string url, Dictionary<string, string> formData = null, bool token = false, System.Action<UnityWebRequest> callBack = null)
    {
        // Re-read while still empty, so a URL that only becomes available after Start is used
        // before the request is built.
        if (server_Link.Equals(string.Empty))
        {
            server_Link = RemoteSettings.GetString("ServerURL", string.Empty);
        }

        // A call that needs a token returns here when none is stored, without sending anything, so
        // the callback is never invoked.
        if (PlayerPrefs.GetString("Token", string.Empty).Equals(string.Empty) && token)
        {
            return;
        }
        StartCoroutine(_Post(url, formData, token, callBack));
    }
    IEnumerator _Post(string url, Dictionary<string, string> formData = null, bool token = false, System.Action<UnityWebRequest> callBack = null)
    {
        // Each dictionary entry becomes one form field; a null dictionary posts an empty form.
        WWWForm form = new WWWForm();
        if (formData != null)
        {
            foreach (KeyValuePair<string, string> item in formData)
            {
                form.AddField(item.Key, item.Value);
            }
        }

        using (UnityWebRequest www = UnityWebRequest.Post(server_Link + "/" + url, form))
        {
            // Timeout in seconds: POSTs allow 15, the GET paths only 5.
            www.timeout = 15;
            if (token)
            {
                www.SetRequestHeader("Api-Token", PlayerPrefs.GetString("Token", string.Empty));

            }

            // The request completes on both success and failure, so callers must check
            // isNetworkError and isHttpError themselves.
            yield return www.SendWebRequest();

            if (callBack != null)
            {
                // Invoked inside the using block, so the request is disposed right after the
                // callback returns; response data must be read synchronously.
                callBack(www);
            }
        }

    }

    public void Get(string url, bool token = false, System.Action<UnityWebRequest> callBack = null)
    {
        if (server_Link.Equals(string.Empty))
        {
            server_Link = RemoteSettings.GetString("ServerURL", string.Empty);
        }

        StartCoroutine(_Get(url, token, callBack));
    }

    IEnumerator _Get(string url, bool token, System.Action<UnityWebRequest> callBack = null)
    {
        // The header is sent on every GET whatever the token argument is; with no stored token it
        // carries an empty string.
        string tokenStr = PlayerPrefs.GetString("Token");
        using (UnityWebRequest www = UnityWebRequest.Get(server_Link + "/" + url))
        {
            www.timeout = 5;
            www.SetRequestHeader("Api-Token", tokenStr);
            yield return www.SendWebRequest();

            if (callBack != null)
            {
                callBack(www);
            }
        }
    }

    public void Challenge(string state, System.Action<UnityWebRequest> callBack = null)
    {
        // Without a stored token the login panel is shown, no request is made and the callback
        // never runs.
        if (PlayerPrefs.GetString("Token", string.Empty).Equals(string.Empty))
        {
            login_Pnl.SetActive(true);
        }
        else
            StartCoroutine(_Challenge(state, callBack));
    }


    /// <summary>
    /// Same as the single-callback overload, but content and prefab are passed untouched to the
    /// callback along with the finished request.
    /// </summary>
    public void Challenge(string state, System.Action<UnityWebRequest, Transform, GameObject> callBack = null, Transform content = null, GameObject prefab = null)
    {
        if (PlayerPrefs.GetString("Token", string.Empty).Equals(string.Empty))
        {
            login_Pnl.SetActive(true);
        }
        else
            StartCoroutine(_Challenge(state, callBack, content, prefab));
    }

    IEnumerator _Challenge(string state, System.Action<UnityWebRequest, Transform, GameObject> callBack = null, Transform content = null, GameObject prefab = null)
    {
        if (server_Link.Equals(string.Empty))
        {
            server_Link = RemoteSettings.GetString("ServerURL", string.Empty);
        }

        string token = PlayerPrefs.GetString("Token");
        using (UnityWebRequest www = UnityWebRequest.Get(server_Link + "/challenges/" + state))
        {
            www.timeout = 5;
            www.SetRequestHeader("Api-Token", token);
            yield return www.SendWebRequest();
            if (callBack != null)
            {
                callBack(www, content, prefab);
            }
        }
    }

    IEnumerator _Challenge(string state, System.Action<UnityWebRequest> callBack = null)
    {
        if (server_Link.Equals(string.Empty))
        {
            server_Link = RemoteSettings.GetString("ServerURL", string.Empty);
        }

        string token = PlayerPrefs.GetString("Token");
        using (UnityWebRequest www = UnityWebRequest.Get(server_Link + "/challenges/" + state))
        {
            www.timeout = 5;

            www.SetRequestHeader("Api-Token", token);
            yield return www.SendWebRequest();
            if (callBack != null)
            {
                callBack(www);
            }
        }
    }

    public void SetLoginPanel(GameObject go)
    {
        login_Pnl = go;
    }

    /// <summary>
    /// Example: CollectedCoin 100, CoinCache 20 and delta 5 store CoinCache 25 and post money/125.
    /// On success CoinCache becomes 0 and CollectedCoin 125; on failure the 25 stays cached and is
    /// added into the next call's total.
    /// </summary>
    public void UpdateCoins(int delta)
    {
        int cc = PlayerPrefs.GetInt("CollectedCoin", 0);
        int cache = PlayerPrefs.GetInt("CoinCache", 0);

        // Written before the request, so the delta is kept even if the request fails or is never
        // sent because no token is stored.
        PlayerPrefs.SetInt("CoinCache", cache + delta);

        instance.Post("money/" + (cc + cache + delta),
        null,
        true,
        (www) =>
            {
                // cc, cache and delta are captured at call time, so the total saved on success is
                // the one that was sent.
                if (!www.isNetworkError && !www.isHttpError)
                {
                    Debug.Log(www.downloadHandler.text);
                    PlayerPrefs.SetInt("CoinCache", 0);
                    PlayerPrefs.SetInt("CollectedCoin", cc + cache + delta);
                }
                else
                {
                    Debug.Log(www.downloadHandler.text);
                }
            }
        );
    }


}

/// <summary>
/// JsonUtility cannot parse a top-level array, so arrays travel inside an object with a single
/// Items field, e.g. {"Items":[...]}.
/// </summary>
public static class JsonHelper
{
    public static T[] FromJson<T>(string json)
    {
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
        return wrapper.Items;
    }

    public static string ToJson<T>(T[] array)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;
        return JsonUtility.ToJson(wrapper);
    }

    public static string ToJson<T>(T[] array, bool prettyPrint)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;
        return JsonUtility.ToJson(wrapper, prettyPrint);
    }

    [System.Serializable]
    private class Wrapper<T>
    {
        /// <summary>
        /// This field name is the JSON key, so renaming it changes the expected and produced
        /// format.
        /// </summary>
        public T[] Items;
    }

}
