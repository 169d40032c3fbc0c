/*
 * Loading bar that starts counting down once declencherChargement is called. Its fill shows the
 * time left over tpsAttente, and it reveals the next-level text when the time runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour
{
    [Header("Barre chargement")]
    [SerializeField]
    private Image flammes;

    [SerializeField]
    private float tpsAttente = 3f;
    [SerializeField]
    private float reductionTps = 0.2f;
    private float tpsRestant;
    [SerializeField]
    private Text gotoNext;

    private bool debutChargement = false;
    private bool finCharge = false;

    [SerializeField]
    private GameObject groupeFlammes;

    // Start is called before the first frame update
    void Start()
    {
        gotoNext.enabled = false;
        tpsRestant = tpsAttente;
    }

    // Update is called once per frame
    void Update()
    {
        if(debutChargement && !finCharge)
        {
            tpsRestant -= Time.fixedDeltaTime;
            // The fill goes from 1 down to 0: with tpsAttente 3 and 1.5 left, it is 0.5.
            flammes.fillAmount = tpsRestant / tpsAttente;

            // finCharge stops further updates once the text is shown.
            if(tpsRestant <= 0)
            {
                gotoNext.enabled = true;
                finCharge = true;
                groupeFlammes.SetActive(false);
            }
        }    
    }

    public void declencherChargement()
    {
        debutChargement = true;
    }

    /// <summary>
    /// Each call cuts reductionTps (0.2 seconds by default); calls made before the countdown starts
    /// also count.
    /// </summary>
    public void reductionFeu()
    {
        tpsRestant -= reductionTps;
    }
}
