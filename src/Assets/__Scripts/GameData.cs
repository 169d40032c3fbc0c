/*
 * Keeps the music object alive across scene loads. It starts, stops and sets parameters on the
 * FMOD emitter on the same object, which is found in Awake.
 */
using UnityEngine;

public class GameData : MonoBehaviour
{
    private FMODUnity.StudioEventEmitter musique;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        musique = GetComponent<FMODUnity.StudioEventEmitter>();
    }

    public void lancerMusique()
    {
        musique.Play();
    }

    public void stopMusique()
    {
        musique.Stop();
    }

    public void changementParametre(string nom, int valeur)
    {
        musique.SetParameter(nom, valeur);
    }
}
