/*
 * Searches users by nickname on the server and shows the results in a fixed set of User_UI slots.
 * OnEnable resets the panel, FindUser validates the input and posts the request, and
 * CallBack_UserFound either fills and hides slots or shows an alert chosen by response code, then
 * hides the loading indicator.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections.Generic;

public class FindUserScript : MonoBehaviour {

    public User_UI[] userList;
    public InputField nicknameToFind;

    public GameObject noUserFoundPnl;

    private void OnEnable()
    {
        for(int i = 0; i < userList.Length; i++)
        {
            userList[i].gameObject.SetActive(false);
        }

        noUserFoundPnl.SetActive(true);

        nicknameToFind.text = string.Empty;
    }

    public void FindUser()
    {
        // Nicknames must be 3 to 15 characters long; otherwise an alert is shown and no request is
        // sent.
        if (nicknameToFind.text.Length < 3) AlertManager.instance.ShowAlert("INSERISCI ALMENO 3 LETTERE", false, string.Empty);
        else if (nicknameToFind.text.Length > 15) AlertManager.instance.ShowAlert("NICKNAME TROPPO LUNGO", false, string.Empty);
        else
        {
            //Build form
            Dictionary<string, string> form = new Dictionary<string, string>();
            form.Add("nickname", nicknameToFind.text);

            ServerAPI.instance.Post("profile/search", form, true, CallBack_UserFound);
            AlertManager.instance.ShowLoading();
        }
    }

    private void CallBack_UserFound(UnityWebRequest www)
    {
        if (www.isNetworkError || www.isHttpError)
        {
            // A 406 shows the server's own response text, and a 401 shows a message asking the
            // user to log in again.
            if (www.responseCode == 406)
                AlertManager.instance.ShowAlert(www.downloadHandler.text, false, string.Empty);
            else if (www.responseCode == 401)
                AlertManager.instance.ShowAlert("è stato effettuato il login da un altro dispositivo! \b rieffettua il login e riprova", false, string.Empty);
            else
            {
                AlertManager.instance.ShowAlert("Errore di connessione", false, string.Empty);
                gameObject.SetActive(false);
            }
            Debug.Log(www.downloadHandler.text);
            gameObject.SetActive(false);
        }
        else
        {
            // The response is a bare JSON array, so it is wrapped in an object with an Items field
            // for JsonHelper to parse.
            string userJsonArray = "{\"Items\":" + www.downloadHandler.text + "}";
            User[] usersFound = JsonHelper.FromJson<User>(userJsonArray);

            noUserFoundPnl.SetActive(usersFound.Length == 0);

            // With 5 slots and 2 users, slots 0 and 1 are filled and slots 2 to 4 hidden; users
            // beyond the slot count are not shown.
            for(int i = 0; i < userList.Length; i++)
            {
                if (i < usersFound.Length)
                {
                    userList[i].SetUI(usersFound[i]);
                }
                else
                {
                    userList[i].gameObject.SetActive(false);
                }
            }
        }

        AlertManager.instance.HideLoading();
    }
}
