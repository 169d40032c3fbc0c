/*
 * Iron curtain that rises at start until it reaches hauteurAtteinte. descendreRideau can later
 * lower it to reveal the game-over UI.
 */
using UnityEngine;

public class RideauFer : MonoBehaviour
{
    [SerializeField]
    private float hauteurAtteinte = 10f;
    [SerializeField]
    private float vitesse = 2f;
    private bool monterEnCours = true;
    private bool descenteEnCours = false;

    [SerializeField]
    private GameObject UIGameOver;
    private GameData _gameData;

    // Start is called before the first frame update
    void Start()
    {
        UIGameOver.SetActive(false);
        _gameData = FindObjectOfType<GameData>();
    }

    // Update is called once per frame
    void Update()
    {
        // Rising takes priority, so a descendreRideau call made during the rise takes effect only
        // once the top is reached.
        if(monterEnCours)
        {
            transform.Translate(0, vitesse * Time.fixedDeltaTime, 0f);
            if (transform.position.y >= hauteurAtteinte)
            {
                monterEnCours = false;
            }
            // From halfway up, GameData's Mode parameter is set to 1 on every rising frame.
            if(transform.position.y >= (hauteurAtteinte/2f)){
                _gameData.changementParametre("Mode", 1);
            }
        }
        else if(descenteEnCours)
        {
            transform.Translate(0, -vitesse * Time.fixedDeltaTime, 0f);
            if (transform.position.y <= 0f)
            {
                // At the bottom, the curtain is snapped to (0, 0, -9) and the game-over UI
                // appears.
                transform.position = new Vector3(0, 0f, -9f);
                descenteEnCours = false;
                UIGameOver.SetActive(true);
            }
        }
    }

    public void descendreRideau()
    {
        descenteEnCours = true;
    }
}
