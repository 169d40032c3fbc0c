/*
 * A sorting bin. It scores each mail piece it receives against its own pattern or destination,
 * depending on which element the GameManager compares. redraw shows that element using the model
 * Courrier's colour or sprite.
 */
using UnityEngine;

public class Conteneur : MonoBehaviour
{
    public MotifCourrier _motifCourrier;
    public DestinationCourrier _destinationCourrier;

    [SerializeField]
    private Courrier modeleCourrier;
    private SpriteRenderer sprRenderer;
    private GameManager GM;

    void Awake()
    {
        sprRenderer = GetComponent<SpriteRenderer>();
        GM = FindObjectOfType<GameManager>();
    }

    public void redraw(elementCompare element)
    {
        if (element == elementCompare.MOTIF) sprRenderer.color = modeleCourrier.getMotif(_motifCourrier);
        else sprRenderer.sprite = modeleCourrier.getDestination(_destinationCourrier);
    }

    public bool courrierCompatible(Courrier courrier)
    {
        switch (GM.elementToCompare)
        {
            case elementCompare.MOTIF:
                return courrier.motif == _motifCourrier;
            case elementCompare.DESTINATION:
                return courrier.dest == _destinationCourrier;
            default:
                // NONE accepts any piece.
                return true;
        }
    }

    public void recevoirCourrier(Courrier courrier)
    {
        // A match adds 1 and a mismatch subtracts 1, to both combo and score; the letter count
        // drops by one either way.
        int points = courrierCompatible(courrier) ? 1 : -1;
        GM.incrementCombo(points);
        GM.ajoutScore(points);
        GM.incrementLettre(-1);
    }
}
