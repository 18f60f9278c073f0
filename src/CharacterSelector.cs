/*
 * Builds the player and background characters for a challenge from a list of model prefabs. Awake
 * reads the chosen index from player prefs and puts every other model into a pool of friends.
 * GetPlayer instantiates the chosen model and fits it to the challenge type, ResetPlayer
 * reattaches the bucket on a restart, and GetFriend draws random friends for the dance challenge.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterSelector : MonoBehaviour {

    public ChallengeType challenge;
    public GameObject bucket;
    public GameObject[] models;

    public RuntimeAnimatorController balanceAnimator;
    public RuntimeAnimatorController danceAnimator;

	private int playerIndex;
	private GameObject player;
	private List<GameObject> friends = new List<GameObject>();

	private int nCharacters;
    private string headBone = "root/root.x/spine_01.x/spine_02.x/neck.x/head.x";

    private Vector3 bucketPos = new Vector3(0, 0.3f, -0.04f);
    private Vector3 bucketScale = Vector3.one;

    void Awake() {

        // Index 0 is used when no selection is stored; the stored value must be below
        // models.Length, or the lookup in GetPlayer throws.
        playerIndex = PlayerPrefs.GetInt("CharacterSelected", 0);
        nCharacters = models.Length;

        // Model 1 gets the bucket moved 0.08 further along local z, so its z becomes -0.04 + 0.08
        // = 0.04.
        if (playerIndex == 1)
            bucketPos += Vector3.forward * 0.08f;

        for (int i = 0; i < nCharacters; i++) {
            if (i != playerIndex) {
                friends.Add(models[i]);
            }
        }
    }

	public GameObject GetPlayer(Vector3 position, Quaternion rotation) {
		player = Instantiate(models[playerIndex], Vector3.zero, Quaternion.identity);

        if (challenge == ChallengeType.Balance) {

            // The bucket is parented to the head found by this bone path, so it follows the head's
            // animation, and then it is given its local offset and scale.
            Transform head = player.transform.Find(headBone);

            bucket.transform.parent = head;
            bucket.transform.localPosition = bucketPos;
            bucket.transform.localScale = bucketScale;

            Animator animator = player.GetComponent<Animator>();
            animator.runtimeAnimatorController = balanceAnimator;

            // Only the balance challenge adds BalancePlayer to the spawned character.
            player.AddComponent(typeof(BalancePlayer));
        }
        else if(challenge == ChallengeType.Dance)
            player.GetComponent<Animator>().runtimeAnimatorController = danceAnimator;

        player.transform.position = position;
        player.transform.rotation = rotation;


        return player;
	}

    public void ResetPlayer(GameObject player, Vector3 position, Quaternion rotation)
    {
        
        if (challenge == ChallengeType.Balance) {

            Transform head = player.transform.Find(headBone);

            bucket.transform.parent = head;
            bucket.transform.localPosition = bucketPos;
            bucket.transform.localScale = bucketScale;
        }

        player.transform.position = position;
        player.transform.rotation = rotation;
    }

    public GameObject GetFriend(Vector3 position, Quaternion rotation) {

		if(challenge != ChallengeType.Dance) {
			Debug.LogError("Friends only available with the dance challenge.");
			return null;
		}

		int nFriends = friends.Count;
		// Integer Random.Range excludes its upper bound, so any index from 0 to Count - 1 can come
		// up, and repeated calls can pick the same friend.
		int i = Random.Range(0, nFriends);
		GameObject friend = Instantiate(friends[i], Vector3.zero, Quaternion.identity);
		friend.transform.position = position;
		friend.transform.rotation = rotation;

		Animator animator = friend.GetComponent<Animator>();
		animator.runtimeAnimatorController = danceAnimator;

		return friend;
	}
}
