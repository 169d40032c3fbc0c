/*
 * Controls one mail item: it drifts right at its own speed, follows the mouse while dragged, and
 * on release is delivered to a container, put back on the belt or counted as lost. Trigger
 * callbacks keep currentCollisions and the bin count dansConteneur up to date, and OnMouseUp reads
 * both to choose the outcome. Each destroying path either frees the item's GameManager letter slot
 * or hands the item to a Conteneur. Spawner sets type, motif, dest and GM, calls redraw to pick
 * sprites and colours, then sets tapis.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Courrier : MonoBehaviour
{
    [Header("Paramètres objet")]
    public TypeCourrier type;
    public MotifCourrier motif;
    public DestinationCourrier dest;

    [SerializeField]
    private SpriteRenderer noeud;

    [Header("Paramètres zones")]
    [SerializeField]
    public GameObject tapis;

    /// <summary>
    /// Distance from the camera to the item at the moment it is grabbed. Update projects the mouse
    /// ray this far so the dragged item stays at the same depth.
    /// </summary>
    private float distance;
    private bool isDragged = false;
    /// <summary>
    /// Number of Bin triggers currently overlapped. OnMouseUp uses it to choose between single and
    /// multiple container delivery.
    /// </summary>
    private short dansConteneur = 0;
    /// <summary>
    /// Bin, Tapis and Fire objects currently overlapped, kept in step by the enter and exit trigger
    /// callbacks.
    /// </summary>
    private List<GameObject> currentCollisions;

    [Header("Paramètres vitesse")]
    [SerializeField]
    private float vitesse = 10f;

    public GameManager GM;

    [Header("Sprites objet")]
    [SerializeField]
    private Sprite[] spriteLettre;
    [SerializeField]
    private Sprite[] spriteColis;
    [SerializeField]
    private Sprite spriteSeau;
    private SpriteRenderer sprRenderer;

    [Header("Motif objets")]
    [SerializeField]
    private Color motifRouge;
    [SerializeField]
    private Color motifBleu;
    [SerializeField]
    private Color motifJaune;

    [Header("Sprites destination")]
    [SerializeField]
    private Sprite destinationA;

    private FMODUnity.StudioEventEmitter audio;

    private void OnMouseDown()
    {
        distance = Vector3.Distance(transform.position, Camera.main.transform.position);
        isDragged = true;
        audio.Play();
    }

    private void OnMouseUp()
    {
        isDragged = false;
        if (currentCollisions.Count > 0) // On a lâché notre courrier au dessus de quelque chose
        {
            // Released over one or more bins: the item goes to a container instead of returning to
            // the belt.
            if (dansConteneur > 0)
            {
                vitesse = 0;
                //Si on en survole qu'un
                if (dansConteneur == 1) foreach (GameObject collision in currentCollisions)
                    {
                        // The first overlapped object that has a Conteneur receives the item.
                        if (collision.GetComponent<Conteneur>())
                        {
                            collision.GetComponent<Conteneur>().recevoirCourrier(GetComponent<Courrier>());
                            StartCoroutine(destroyNextFrame());
                            break;
                        }
                    }
                else // Le courrier est entouré de conteneurs, on regarde LE BON CARRÉ
                {
                    // Keeps the first container that accepts the item; if none accepts it, the
                    // last Conteneur checked receives it.
                    Conteneur goodConteneur = null;
                    foreach (GameObject collision in currentCollisions)
                    {
                        if (collision.GetComponent<Conteneur>())
                        {
                            goodConteneur = collision.GetComponent<Conteneur>();
                            if (goodConteneur.courrierCompatible(GetComponent<Courrier>()))
                            {
                                break;
                            }
                        }
                    }

                    goodConteneur.recevoirCourrier(GetComponent<Courrier>());
                    Destroy(this.gameObject);
                }
            }
            else
            {
                // No bin under the item, only belt or fire. If the belt is under it, the item goes
                // back on the belt at belt speed; otherwise only fire is overlapped and the item
                // costs a life.
                if (currentCollisions.Contains(tapis))
                {
                    vitesse = tapis.GetComponent<TapisRoulant>().vitesse;
                }
                else
                {
                    perteVie();
                }
            }
        }
        else
        {
            // Released over empty space: the item is removed and its letter slot freed without
            // costing a life.
            GM.incrementLettre(-1);
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        switch (other.tag)
        {
            case "Bin":
                dansConteneur++;
                currentCollisions.Add(other.gameObject);
                break;

            case "Tapis":
            case "Fire":
                currentCollisions.Add(other.gameObject);
                break;
        }
        // Entering the belt while not held copies the belt speed; while held, Update moves the
        // item instead.
        if (other.CompareTag("Tapis") && !isDragged)
        {
            vitesse = other.GetComponent<TapisRoulant>().vitesse;
        }

    }

    private void OnTriggerExit2D(Collider2D other)
    {
        switch (other.tag)
        {
            case "Bin":
                dansConteneur--;
                currentCollisions.Remove(other.gameObject);
                break;

            case "Tapis":
            case "Fire":
                currentCollisions.Remove(other.gameObject);
                break;
            
        }

        // Sliding off the belt while still overlapping a fire counts as a loss. currentCollisions
        // was already updated above, so only the remaining overlaps are checked.
        if (other.CompareTag("Tapis") && !isDragged)
        {
            vitesse = other.GetComponent<TapisRoulant>().vitesse;
            foreach (GameObject go in currentCollisions)
            {
                if (go.CompareTag("Fire"))
                {
                    perteVie();
                    break;
                }
            }
            
        }
    }

    private void Awake()
    {
        // Created here because every trigger and mouse callback reads or writes this list.
        currentCollisions = new List<GameObject>();
        sprRenderer = GetComponent<SpriteRenderer>();
        audio = GetComponent<FMODUnity.StudioEventEmitter>();
    }

    private void Update()
    {
        if (isDragged)
        {
            // Projects the mouse into the world at the grab distance and keeps the item's own z.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Vector3 rayPoint = ray.GetPoint(distance);
            transform.position = new Vector3(rayPoint.x, rayPoint.y, transform.position.z);
        }
        else
        {
            // Translate works in local space by default; vitesse is 0 after a drop into a bin, so
            // the item stays put.
            transform.Translate(Vector3.right * vitesse * Time.deltaTime);
        }
    }

    /// <summary>
    /// Lost item: one life is removed (which also plays the incinerator sound), its slot is freed,
    /// and it is hidden at once and destroyed one second later.
    /// </summary>
    private void perteVie()
    {
        GM.modificationVies(1);
        GM.incrementLettre(-1);
        Destroy(this.gameObject, 1);
        
        gameObject.SetActive(false);

    }

    /// FONCTIONS DE SETTING DES COURRIERS ///
    public void redraw()
    {
        // The sprite arrays hold pairs: an even index is the body and the next odd index is the
        // knot drawn by noeud. With 6 sprites, rand is 0 to 2, and rand 1 picks indices 2 and 3.
        switch (type)
        {
            case TypeCourrier.COLIS:
                int rand = Random.Range(0, spriteColis.Length / 2);
                sprRenderer.sprite = spriteColis[rand * 2];
                noeud.sprite = spriteColis[rand * 2 + 1];
                break;
            case TypeCourrier.LETTRE:
                int rand2 = Random.Range(0, spriteLettre.Length / 2);
                sprRenderer.sprite = spriteLettre[rand2 * 2];
                noeud.sprite = spriteLettre[rand2 * 2 + 1];
                break;
            // A bucket uses one fixed sprite and returns before the knot is tinted.
            case TypeCourrier.SEAU:
                sprRenderer.sprite = spriteSeau;
                sprRenderer.color = Color.white;
                return;
        }

        // The knot colour is the inspector colour matching the item's motif.
        switch (motif)
        {
            case MotifCourrier.ROUGE:
                noeud.color = motifRouge;
                break;
            case MotifCourrier.JAUNE:
                noeud.color = motifJaune;
                break;
            case MotifCourrier.BLEU:
                noeud.color = motifBleu;
                break;
        }
    }

    IEnumerator destroyNextFrame()
    {
        // The item stays alive until the end of the current frame.
        yield return new WaitForEndOfFrame();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Maps a motif to its inspector colour; any other value throws a UnityException.
    /// </summary>
    public Color getMotif(MotifCourrier motif)
    {
        switch (motif)
        {
            case MotifCourrier.ROUGE:
                return motifRouge;
            case MotifCourrier.JAUNE:
                return motifJaune;
            case MotifCourrier.BLEU:
                return motifBleu;
            default:
                throw new UnityException("Motif non détecté");
        }
    }

    public Sprite getDestination(DestinationCourrier dest)
    {
        return null;
    }
}
