/*
 * Fire truck that stays unclickable until AnimationFinie is set. It then starts the loading
 * countdown, and each click sprays water and shortens that countdown.
 */
using UnityEngine;

public class CamionPompier : MonoBehaviour
{
    private BoxCollider2D collide;
    private LoadingManager LM;
    private FMODUnity.StudioEventEmitter audio;
    [SerializeField]
    private GameObject jetEau;
    public bool AnimationFinie = false;
    private bool triggerActif = false;

    void Awake()
    {
        collide = GetComponent<BoxCollider2D>();
        // OnMouseDown needs an enabled collider, so clicks are ignored until finAnimation runs.
        collide.enabled = false;
        LM = FindObjectOfType<LoadingManager>();
        audio = GetComponent<FMODUnity.StudioEventEmitter>();
    }

    private void Update()
    {
        // triggerActif makes finAnimation run only once from here.
        if (AnimationFinie && !triggerActif) finAnimation();
    }

    private void OnMouseDown()
    {
        audio.Play();
        GameObject jet = Instantiate(jetEau);
        Destroy(jet, 0.4f);
        LM.reductionFeu();
    }

    public void finAnimation()
    {
        triggerActif = true;
        collide.enabled = true;
        LM.declencherChargement();
    }

}
