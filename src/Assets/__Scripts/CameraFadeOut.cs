/*
 * FadeOut starts a timer and returns its length. Each later Update sets the black sprite's alpha
 * to elapsed / duree, clamped to 0–1, so with duree 1 it is opaque after one second; -1 means not
 * fading.
 */
using UnityEngine;

public class CameraFadeOut : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer ecranNoir;
    [SerializeField]
    private float duree = 1f;
    private float tpsFondu = -1f;

    void Update()
    {
        if (tpsFondu >= 0)
        {
            tpsFondu += Time.deltaTime;
            ecranNoir.color = new Color(0, 0, 0, Mathf.Clamp(tpsFondu / duree, 0, 1));
        }
    }

    public float FadeOut()
    {
        tpsFondu = 0;
        return duree;
    }
}
