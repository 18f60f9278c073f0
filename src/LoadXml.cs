/*
 * Builds an obstacle layout on Awake. It reads its XML asset into an ObstaclesManager, loads each
 * named prefab from Resources, puts one instance per listed obstacle under this transform, then
 * removes this component.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class LoadXml : MonoBehaviour
{

    public TextAsset xmlFile;

    GameObject[] oggettiPrefab;
    public void Awake()
    {
        ObstaclesManager obs = Deserialize<ObstaclesManager>(xmlFile.text);



        oggettiPrefab = new GameObject[obs.prefabsName.Length];

        for (int i = 0; i < obs.prefabsName.Length; i++)
        {
            oggettiPrefab[i] = (GameObject)Resources.Load(obs.prefabsName[i]);
        }

        for (int i = 0; i < obs.listOstacoli.Length; i++)
        {
            for (int j = 0; j < obs.listOstacoli[i].ostacolo.Length; j++)
            {
                // Group i uses prefab i, so listOstacoli must not hold more groups than
                // prefabsName holds names.
                GameObject item = Instantiate(oggettiPrefab[i], obs.listOstacoli[i].ostacolo[j].position, Quaternion.identity);

                item.transform.SetParent(this.transform);

                item.transform.localRotation = obs.listOstacoli[i].ostacolo[j].rotation;

                item.transform.localPosition = obs.listOstacoli[i].ostacolo[j].position;
            }
        }
        Destroy(this);
    }

    public static T Deserialize<T>(string xml)
    {
        var serializer = new XmlSerializer(typeof(T));
        StringReader reader = new StringReader(xml);
        // DTD processing is prohibited and no resolver is set, so external entities in the file
        // are not fetched.
        XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
        XmlReader xmlReader = XmlReader.Create(reader, settings);
        T result = (T)serializer.Deserialize(xmlReader);
        xmlReader.Close();
        reader.Close();

        return result;
    }
}
