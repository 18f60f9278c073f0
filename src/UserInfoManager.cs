/*
 * Holds the scene's UserInfo, which NetworkManager reads through Instance.
 */
using UnityEngine;

public class UserInfoManager : ManagerSingletone<UserInfoManager>
{
    public UserInfo user = new UserInfo();
}
