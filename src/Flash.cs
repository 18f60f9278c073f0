/*
 * A white full-screen image that flashes like a camera and fades out. The flash sound plays only
 * when asked; the selfie debuff and the pose photo play their own.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.MidaTo.Graphics.UI;

public class Flash : MonoBehaviour
{
    public Image flash_Img;
    public AudioClip flashAudio;
    public float fadeTime = 0.8f;

    public void CameraFlash(bool playSound)
    {
        flash_Img.gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(GUIAnimator.FadeOut(flash_Img, flash_Img.rectTransform.localPosition, fadeTime));
        if (playSound)
            AudioManager.instance.PlaySoundPlayer(flashAudio);
    }
}
