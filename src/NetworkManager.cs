/*
 * The screens' link to the game's server, through ServerAPI: the leaderboard (kept in the static
 * Leaderboard and User, the signed-in user), deleting a challenge, and telling the server the
 * completed minigames. purchases are the user's purchases the purchases scroll lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkManager : ManagerSingletone<NetworkManager>
{
    public static LeaderboardStruct Leaderboard = new LeaderboardStruct { leaderboard = new UserLeaderboard[0] };
    public static UserLeaderboard User;

    public Tutorial tutorial = new Tutorial();
    public List<string> purchases;

    public void GetLeaderboard()
    {
        ServerAPI.instance.Get("leaderboard", true, (www) =>
        {
            if (!www.isNetworkError && !www.isHttpError)
            {
                Leaderboard = JsonUtility.FromJson<LeaderboardStruct>(www.downloadHandler.text);
                User = Leaderboard.user;
            }
            else
            {
                Debug.Log(www.downloadHandler.text);
            }
        });
    }

    public void Delete_challenge(string id)
    {
        ServerAPI.instance.Post("challenges/" + id + "/delete", null, true, (www) => Debug.Log(www.downloadHandler.text));
    }

    /// <summary>
    /// Sends the completed minigames. The returned object stands for the request: it is deactivated
    /// once the server has answered.
    /// </summary>
    public GameObject UtenteCompletatoChallenge(Action<UnityWebRequest> callBack)
    {
        GameObject request = new GameObject("UtenteCompletatoChallenge");
        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("complete_minigames", UserInfoManager.Instance.user.getCompleteMinigames());
        ServerAPI.instance.Post("profile/minigames", form, true, (www) =>
        {
            Debug.Log(www.downloadHandler.text);
            if (callBack != null)
                callBack(www);
            request.SetActive(false);
        });
        return request;
    }

    public static IEnumerator DestroyObject(GameObject request)
    {
        yield return new WaitWhile(() => request.activeSelf);
        Destroy(request);
    }

    /// <summary>
    /// Index of an entry with that leaderboard value in entries sorted from the highest value down,
    /// -1 when none has it.
    /// </summary>
    public static int FindEntryBinarySearch(UserLeaderboard[] entries, int value)
    {
        int low = 0;
        int high = entries.Length - 1;
        while (low <= high)
        {
            int mid = (low + high) / 2;
            if (entries[mid].leaderboard == value)
                return mid;
            if (entries[mid].leaderboard > value)
                low = mid + 1;
            else
                high = mid - 1;
        }
        return -1;
    }
}
