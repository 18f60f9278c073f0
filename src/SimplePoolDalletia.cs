/*
 * Four fixed-size pools of tile objects, one per prefab, each filled in Awake with size inactive
 * copies. GetObj1 to GetObj4 scan their array and return the first inactive tile or null. The
 * pools never grow, and a tile goes back to its pool simply by being deactivated. Instance falls
 * back to finding the component in the scene when instance is unset.
 */
using UnityEngine;

public class SimplePoolDalletia : MonoBehaviour {
    public static SimplePoolDalletia instance;

    public GameObject prefab1;
    public GameObject prefab2;
    public GameObject prefab3;
    public GameObject prefab4;


    public TileScriptDalletia[] obj1;
    public TileScriptDalletia[] obj2;
    public TileScriptDalletia[] obj3;
    public TileScriptDalletia[] obj4;

    public static SimplePoolDalletia Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (SimplePoolDalletia)FindObjectOfType(typeof(SimplePoolDalletia));
            }
            return instance;
        }
    }


    public int size;

    /// <summary>
    /// A loop counter and scratch reference shared by Awake and every getter.
    /// </summary>
    int i;
    GameObject go;

    void Awake()
    {
        // Set unconditionally, so the last instance to wake becomes the one Instance returns.
        instance = this;

        obj1 = new TileScriptDalletia[size];
        obj2 = new TileScriptDalletia[size];
        obj3 = new TileScriptDalletia[size];
        obj4 = new TileScriptDalletia[size];

        for (i = 0; i < size; i++)
        {

            // The copies are created without a parent.
            go = Instantiate(prefab1);
            obj1[i] = go.GetComponent<TileScriptDalletia>();
            go.SetActive(false);

            go = Instantiate(prefab2);
            obj2[i] = go.GetComponent<TileScriptDalletia>();
            go.SetActive(false);

            go = Instantiate(prefab3);
            obj3[i] = go.GetComponent<TileScriptDalletia>();
            go.SetActive(false);

            go = Instantiate(prefab4);
            obj4[i] = go.GetComponent<TileScriptDalletia>();
            go.SetActive(false);


        }
    }

    public TileScriptDalletia GetObj1()
    {
        for (i = 0; i < obj1.Length; i++)
        {
            // Checks activeSelf, the object's own flag, while the other three getters use
            // activeInHierarchy, which also reflects inactive parents.
            if (!obj1[i].gameObject.activeSelf)
            {
                return obj1[i];
            }
        }
        return null;
    }
    public TileScriptDalletia GetObj2()
    {
        for (i = 0; i < obj2.Length; i++)
        {
            if (!obj2[i].gameObject.activeInHierarchy)
            {
                return obj2[i];
            }
        }
        return null;
    }
    public TileScriptDalletia GetObj3()
    {
        for (i = 0; i < obj3.Length; i++)
        {
            if (!obj3[i].gameObject.activeInHierarchy)
            {
                return obj3[i];
            }
        }
        return null;
    }
    public TileScriptDalletia GetObj4()
    {
        for (i = 0; i < obj4.Length; i++)
        {
            if (!obj4[i].gameObject.activeInHierarchy)
            {
                return obj4[i];
            }
        }
        return null;
    }
}
