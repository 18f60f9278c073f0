/*
 * Component holding the serialized settings data in the scene.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class Settings : MonoBehaviour
    {
        public SettingsData settingsData;
    }
}
