/*
 * Keeps one persistent instance that carries match settings across scene loads, seeds Unity's
 * random generator before each load, and maps avatar names to sprites. ReloadScene and Loading set
 * matchType and seed first, so the loaded scene reads them from instance; ScoreManager branches on
 * matchType and posts to id_match.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
public class SceneController : MonoBehaviour
{

    public static SceneController instance;     //Instanza di SceneController
	public string SceneToLoad;                  //La scena da caricar
    public MatchType matchType;
    public Sprite[] avatar;
	public int? id_match;
	public int? seed;
    public string rivalAvatar;

	/// <summary>
	/// The first instance becomes the shared one and survives loads, and later copies destroy their
	/// GameObject. AlertSfide is reset only here, so ScoreManager's new-challenges alert can show
	/// once per app run.
	/// </summary>
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(this);
			PlayerPrefs.SetInt("AlertSfide", 0);
		}
		else if (this != instance)
		{
			Destroy(gameObject);
		}
	}

	public void ReloadScene(MatchType _matchType, int? _seed = null,int? matchId = null)
	{
        matchType = _matchType;
        // Normal, No_intro and MultiplayerHome seed from whole seconds since the Unix epoch. The
        // multiplayer cases reuse _seed, so equal seeds give equal Random sequences, and _seed
        // must be non-null because seed.Value is read.
        switch (_matchType) {
			case MatchType.Normal:
            seed = (int)((DateTime.Now.Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond);
            UnityEngine.Random.InitState(seed.Value);
            break;
            case MatchType.Multiplayer_first:
            seed = _seed;
			if (matchId != null) {
				id_match = matchId;
			}
            UnityEngine.Random.InitState(seed.Value);
            break;
            case MatchType.Multiplayer_second:
            seed = _seed;
			if (matchId != null) {
				id_match = matchId;
			}
            UnityEngine.Random.InitState(seed.Value);
            break;
        case MatchType.No_intro:
                seed = (int)((DateTime.Now.Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond);
                UnityEngine.Random.InitState(seed.Value);
                break;
        case MatchType.MultiplayerHome:
				seed = (int)((DateTime.Now.Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond);
            UnityEngine.Random.InitState(seed.Value);
            break;
        }
        SceneManager.LoadSceneAsync("infiniteRunnerDalletia");
	}

	public void Loading(string scene)
	{
		SceneToLoad = scene;
        matchType = MatchType.Normal;
        seed = (int)((DateTime.Now.Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond);
        UnityEngine.Random.InitState(seed.Value);
		SceneManager.LoadScene("Loading");
	}

    /// <summary>
    /// Returns the first sprite whose name matches, or avatar[0] when none does.
    /// </summary>
    public Sprite GetAvatar(string _nameAvatar)
    {
        for(int i = 0; i < avatar.Length; i++)
        {
            if (avatar[i].name.Equals(_nameAvatar))
                return avatar[i];
        }

        return avatar[0];
    }
    
    public Sprite GetAvatar(int _indexAvatar)
    {
        return avatar[_indexAvatar];
    }

    /// <summary>
    /// Returns the last matching index, or 0 when none matches.
    /// </summary>
    public int GetIndexAvatar(string _nameAvatar)
    {
        int id=0;
        for (int i = 0; i < avatar.Length; i++)
        {
            if (avatar[i].name.Equals(_nameAvatar))
                id = i;
        }

        return id;
    }
    public int GetAvatarLength()
    {
        return avatar.Length;
    }

}
