/*
 * Dashboard gauge. Each frame it picks a sprite for the current speed tier and turns the needle
 * according to the fraction of lives left.
 */
using UnityEngine;

public class Jauge : MonoBehaviour
{
    public Transform aiguille;
    private GameManager gm;
    private SpriteRenderer spr;

    [Header("Flèches jauge")]
    public Sprite jauge1;
    public Sprite jauge2;
    public Sprite jauge3;
    public Sprite jauge4;
    public Sprite jaugeErreur;

    void Start()
    {
        gm = FindObjectOfType<GameManager>();
        spr = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        switch (gm.getNiveauVitesse())
        {
            default:
                spr.sprite = jauge1;
                break;
            case 2:
                spr.sprite = jauge2;
                break;
            case 3:
                spr.sprite = jauge3;
                break;
            case 4:
                spr.sprite = jauge4;
                break;
        }

        float pct = gm.getPourcentageError();
        // Maps the life fraction to -90..90 degrees: 1 gives 90, 0.5 gives 0 and 0 gives -90.
        // Lower values are clamped to -90.
        float degre = 90 - (180 * (1 - pct));
        degre = degre < -90 ? -90 : degre;

        aiguille.transform.rotation = Quaternion.Euler(0, 0, degre);

        // At 10 percent lives or less, the error sprite replaces the tier sprite chosen above.
        if (gm.getPourcentageError() <= 0.1) spr.sprite = jaugeErreur;
    }
}
