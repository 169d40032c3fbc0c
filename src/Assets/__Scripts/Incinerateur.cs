/*
 * Shows the incinerator fire at one of four intensity levels by enabling exactly one animation
 * object, and plays its sound on demand. GameManager drives both, the level every frame from the
 * life ratio and the sound when lives are lost.
 */
using UnityEngine;

public class Incinerateur : MonoBehaviour
{
    [Header("Animations")]
    [SerializeField]
    private GameObject animNiv1;
    [SerializeField]
    private GameObject animNiv2;
    [SerializeField]
    private GameObject animNiv3;
    [SerializeField]
    private GameObject animNivMax;

    private FMODUnity.StudioEventEmitter audio;

    private void Start()
    {
        audio = GetComponent<FMODUnity.StudioEventEmitter>();
    }

    public void PlaySound()
    {
        audio.Play();
    }

    public void ChangeAnimation(int niv)
    {
        switch (niv)
        {
            // Any value other than 2, 3 or 4 falls back to level 1. Each case enables one object
            // and disables the other three.
            default:
                animNiv1.SetActive(true);
                animNiv2.SetActive(false);
                animNiv3.SetActive(false);
                animNivMax.SetActive(false);
                break;
            case 2:
                animNiv1.SetActive(false);
                animNiv2.SetActive(true);
                animNiv3.SetActive(false);
                animNivMax.SetActive(false);
                break;
            case 3:
                animNiv1.SetActive(false);
                animNiv2.SetActive(false);
                animNiv3.SetActive(true);
                animNivMax.SetActive(false);
                break;
            case 4:
                animNiv1.SetActive(false);
                animNiv2.SetActive(false);
                animNiv3.SetActive(false);
                animNivMax.SetActive(true);
                break;
        }
    }
}
