/*
 * Spawns mail items at the spawner's x position and at random heights, first after an initial
 * delay and then at random intervals. The interval range is copied from GameManager each frame, so
 * it tightens as difficulty rises. GameManager's letter cap decides whether each attempt actually
 * spawns an item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    [SerializeField]
    private Courrier prefabCourrier;
    [Header("Paramètres gameplay")]
    [SerializeField]
    private float tpsMinSpawn = 1f;
    [SerializeField]
    private float tpsMaxSpawn = 2f;
    [SerializeField]
    private float hauteurMin = -0.15f;
    [SerializeField]
    private float hauteurMax = 1.6f;
    [SerializeField]
    private float delaiSpawn = 2f;
    private TapisRoulant _tapisRoulant;

    public GameManager GM;

    // Start is called before the first frame update
    void Start()
    {
        _tapisRoulant = FindObjectOfType<TapisRoulant>();
        StartCoroutine(spawner());
    }

    IEnumerator spawner()
    {
        yield return new WaitForSeconds(delaiSpawn);
        while(true)
        {
            SpawnLetter();
            // The float Random.Range includes both ends, and the range in effect when this wait
            // starts is the one used.
            yield return new WaitForSeconds(Random.Range(tpsMinSpawn, tpsMaxSpawn));
        }
    }

    private void LateUpdate()
    {
        Vector2 tmp = GM.getSpawnDelay();
        this.tpsMinSpawn = tmp.x;
        this.tpsMaxSpawn = tmp.y;
        

    }

    private void SpawnLetter()
    {
        if(GM.canSpawnLetter())
        {
            // The slot is reserved before the item exists; Courrier frees it when the item leaves
            // play.
            GM.incrementLettre(1);
            Courrier courrierInstancie = Instantiate(prefabCourrier);
            courrierInstancie.GM = GM;
            // The integer Random.Range excludes its maximum, so only TypeCourrier values 0 and 1
            // are spawned.
            courrierInstancie.type = (TypeCourrier)Random.Range(0, 2);
            courrierInstancie.motif = (MotifCourrier)Random.Range(0, System.Enum.GetValues(typeof(MotifCourrier)).Length);
            courrierInstancie.dest = (DestinationCourrier)Random.Range(0, System.Enum.GetValues(typeof(DestinationCourrier)).Length);
            // redraw reads type and motif, so they are set first.
            courrierInstancie.redraw();
            courrierInstancie.transform.position = new Vector3(transform.position.x, Random.Range(hauteurMin, hauteurMax), 0);
            courrierInstancie.tapis = _tapisRoulant.gameObject;
        }
    }
}
