/*
 * Central state for the sorting level: it counts lives, letters in play, correct sorts and
 * failures, and turns those counts into difficulty and feedback. Courrier reports through
 * modificationVies and incrementLettre, and incrementCombo takes sort results. Spawner,
 * TapisRoulant and Jauge poll getSpawnDelay, getVitesse, getNiveauVitesse and getPourcentageError.
 * Difficulty tiers come from comparing totalLettres with scoreNiv1, scoreNiv2 and scoreNivMax.
 * Each LateUpdate pushes the life ratio to the incinerator animation and to GameData's Temp
 * parameter, and triggers game over once lives run out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    #region Gameplay
    [Header("Paramètres gameplay")]
    [SerializeField]
    private int viesMax = 10;
    /// <summary>
    /// A float, so viesRestantes / viesMax gives a fractional ratio rather than an integer
    /// division.
    /// </summary>
    private float viesRestantes;
    [SerializeField]
    private int lettresMax = 8;
    /// <summary>
    /// Letters currently in play. It is clamped to 0..lettresMax and compared with lettresMax
    /// before every spawn.
    /// </summary>
    private int currentLetters = 0;
    [SerializeField]
    private int comboMinSeau = 25;
    [SerializeField]
    private int comboMaxSeau = 35;

    #endregion

    #region Calcul Score
    private int score = 0;
    private int comboLettres = 0;
    /// <summary>
    /// Correct sorts. This count drives the difficulty tiers, the on-screen counter and the
    /// game-over total.
    /// </summary>
    private int totalLettres = 0;
    private int fails = 0;
    private int currentCombo = 0;
    private int maxCombo = 0;

    #endregion

    #region Difficulte
    [Header("Difficulté")]
    [SerializeField]
    private int scoreNiv1 = 10;
    [SerializeField]
    private int scoreNiv2 = 30;
    [SerializeField]
    private int scoreNivMax = 60;
    #endregion

    #region Parametre(s) gameplay
    [Header("Vitesse tapis")]
    [SerializeField]
    private float vitesseNiv1 = 2f;
    [SerializeField]
    private float vitesseNiv2 = 2.4f;
    [SerializeField]
    private float vitesseNiv3 = 2.8f;
    [SerializeField]
    private float vitesseNivMax = 3.3f;

    [Header("Délais spawn")]
    [SerializeField]
    private Vector2 spawnNiv1 = new Vector2(1.5f, 3);
    [SerializeField]
    private Vector2 spawnNiv2 = new Vector2(1.2f, 2.7f);
    [SerializeField]
    private Vector2 spawnNiv3 = new Vector2(1f, 2.4f);
    [SerializeField]
    private Vector2 spawnNivMax = new Vector2(0.8f, 1.8f);
    #endregion

    public elementCompare elementToCompare;

    private List<Conteneur> _conteneurs;
    private GameData _gameData;
    private Incinerateur feu;
    public GameObject filtre;

    [Header("Textes Game over")]
    [SerializeField]
    private Text points;
    [SerializeField]
    private Text erreurs;
    [SerializeField]
    private Text max;
    public Text cptPts;


    // Start is called before the first frame update
    void Start()
    {
        filtre.SetActive(false);
        _gameData = FindObjectOfType<GameData>();
        viesRestantes = viesMax;
        _conteneurs = FindObjectsOfType<Conteneur>().ToList();
        feu = FindObjectOfType<Incinerateur>();

        // Gives each container a motif or a destination, cycling through the enum values in random
        // container order. With 4 containers and 3 motifs, they get values 0, 1, 2 and 0 in
        // shuffled order.
        if (elementToCompare != elementCompare.NONE)
        {
            int totalParam = 0;
            while (_conteneurs.Count > 0)
            {
                int randomIndex = UnityEngine.Random.Range(0, _conteneurs.Count);
                if (elementToCompare == elementCompare.MOTIF)
                    _conteneurs[randomIndex]._motifCourrier = (MotifCourrier)(totalParam++ % System.Enum.GetValues(typeof(MotifCourrier)).Length);
                else
                    _conteneurs[randomIndex]._destinationCourrier = (DestinationCourrier)(totalParam++ % System.Enum.GetValues(typeof(DestinationCourrier)).Length);
                _conteneurs[randomIndex].redraw(elementToCompare);
                // Removing each handled container ends the loop and leaves _conteneurs empty
                // afterwards.
                _conteneurs.RemoveAt(randomIndex);
            }
        }
    }
    void LateUpdate()
    {
        // Zero-padded to five digits, so 42 becomes 00042.
        cptPts.text = totalLettres.ToString().PadLeft(5, '0');
        // Runs every frame while lives are at or below zero, so the curtain, the belt stop and the
        // texts are reapplied each frame.
        if (viesRestantes <= 0)
        {
            FindObjectOfType<RideauFer>().descendreRideau();
            FindObjectOfType<TapisRoulant>().vitesse = 0;
            _gameData.stopMusique();

            points.text = "Correct sorted : " + totalLettres;
            erreurs.text = "Errors done : " + fails;
            max.text = "Max combo : " + maxCombo;
        }

        // The life ratio picks the heat level. With viesMax 10 and 3 lives left, the ratio is 0.3,
        // which gives Temp 2 and incinerator animation 3.
        if (viesRestantes / viesMax < 0.2f)
        {
            _gameData.changementParametre("Temp", 3);
            feu.ChangeAnimation(4);
        }
        else if (viesRestantes / viesMax < 0.5f)
        {
            _gameData.changementParametre("Temp", 2);
            feu.ChangeAnimation(3);
        }
        else if (viesRestantes / viesMax < 0.8f)
        {
            _gameData.changementParametre("Temp", 1);
            feu.ChangeAnimation(2);
        }
        else
        {
            _gameData.changementParametre("Temp", 0);
            feu.ChangeAnimation(1);
        }

        // The filter shows only below 10 percent. With viesMax 10 that means 0 lives, since 1/10
        // is not below 0.1.
        if (viesRestantes / viesMax < 0.1f) filtre.SetActive(true);
        else filtre.SetActive(false);
    }

    public bool canSpawnLetter()
    {
        return currentLetters < lettresMax;
    }

    /// <summary>
    /// Accepts negative steps. The clamp keeps the count within 0..lettresMax, so extra decrements
    /// are absorbed.
    /// </summary>
    public void incrementLettre(int i)
    {
        currentLetters += i;
        currentLetters = Mathf.Clamp(currentLetters, 0, lettresMax);
    }

    public void ajoutScore(int pts)
    {
        score += pts;
        // The score is floored at zero.
        score = score >= 0 ? score : 0;
    }

    /// <summary>
    /// A positive t removes lives and plays the incinerator sound; a negative t adds lives.
    /// </summary>
    public void modificationVies(int t)
    {
        viesRestantes -= t;
        if (t > 0) feu.PlaySound();
    }

    /// <summary>
    /// A positive i records a correct sort (current combo, total and best combo); zero or negative
    /// records a failure and resets the combos. Either way, difficulty is re-evaluated afterwards.
    /// </summary>
    public void incrementCombo(int i)
    {
        if (viesRestantes < viesMax && i > 0)
            comboLettres = i > 0 ? comboLettres + i : 0;

        if (i > 0)
        {
            currentCombo++;
            totalLettres++;
            maxCombo = currentCombo <= maxCombo ? maxCombo : currentCombo;
        }
        else
        {
            comboLettres = 0;
            currentCombo = 0;
            fails++;
        }

        updateGame();
    }

    private void updateGame()
    {
        // Sends GameData's Vitesse parameter only for tiers above the first; below scoreNiv1
        // nothing is sent.
        if (totalLettres >= scoreNivMax)
            _gameData.changementParametre("Vitesse", 3);
        else if (totalLettres >= scoreNiv2)
            _gameData.changementParametre("Vitesse", 2);
        else if (totalLettres >= scoreNiv1)
            _gameData.changementParametre("Vitesse", 1);
    }


    #region Getter(s) bons scores
    public float getVitesse()
    {
        // Uses the same thresholds as the other getters. With the defaults, 0-9 sorts give 2,
        // 10-29 give 2.4, 30-59 give 2.8, and 60 and up give 3.3.
        if (totalLettres >= scoreNivMax)
            return vitesseNivMax;
        else if (totalLettres >= scoreNiv2)
            return vitesseNiv3;
        else if (totalLettres >= scoreNiv1)
            return vitesseNiv2;
        return vitesseNiv1;
    }

    public Vector2 getSpawnDelay()
    {
        // Returned as (min, max) seconds between spawns; Spawner copies x and y every frame.
        if (totalLettres >= scoreNivMax)
            return spawnNivMax;
        else if (totalLettres >= scoreNiv2)
            return spawnNiv3;
        else if (totalLettres >= scoreNiv1)
            return spawnNiv2;
        return spawnNiv1;
    }
    #endregion

    #region Getter(s) jauge
    public float getPourcentageError()
    {
        // Fraction of lives remaining: 1 at full, 0 at none, and below 0 once lives go negative.
        return viesRestantes / viesMax;
    }

    public int getNiveauVitesse()
    {
        // Tier number from 1 to 4 on the same thresholds; Jauge uses it to pick its sprite.
        if (totalLettres >= scoreNivMax)
            return 4;
        else if (totalLettres >= scoreNiv2)
            return 3;
        else if (totalLettres >= scoreNiv1)
            return 2;
        return 1;
    }
    #endregion
}
