/*
 * The engine's part the stand-in leaves to the host in the home: the clips of the menu animator.
 * Each frame it takes the triggers the menu sets and plays their clip, which shows that screen and
 * hides the other screens the menu opens: "Multiplayer" the challenge lists, "ProfileEnter" the
 * profile, "Home" none of them.
 */
using UnityEngine;

namespace Example
{
    public class MenuClips : MonoBehaviour
    {
        public Animator menuAnimator;
        public GameObject profile, multiplayer;
        /// <summary>Every screen the menu opens, which the other clips hide.</summary>
        public GameObject[] screens;

        void Update()
        {
            if (Take("Multiplayer")) Show(multiplayer);
            if (Take("ProfileEnter")) Show(profile);
            if (Take("Home")) Show(null);
        }

        bool Take(string trigger)
        {
            if (!menuAnimator.GetBool(trigger)) return false;
            menuAnimator.ResetTrigger(trigger);
            return true;
        }

        void Show(GameObject screen)
        {
            foreach (GameObject s in screens) s.SetActive(s == screen);
        }
    }
}
