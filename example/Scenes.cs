/*
 * Builds each scene's objects in code, in the editor's place. Demarrer hands the engine the three
 * scene names and Construire, and the engine calls Construire with a build index whenever a scene
 * loads. Each layout creates objects through small helpers that add sprites, box colliders, texts
 * and buttons. Regler sets private serialized fields by reflection. Objects parented under an
 * inactive Prefabs object stay inactive themselves and are only handed to components as models.
 */
using System.Linq;
using System.Reflection;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

// Le rôle de l'éditeur Unity : l'ordre de build, et pour chaque scène ses objets et les champs qui y sont réglés.
public static class Scenes
{
    public static readonly string[] noms = { "Menu", "Chargement", "debug_dragdrop" };

    public static void Demarrer() => Moteur.Demarrer(noms, Construire);

    /// <summary>
    /// Any index other than 0 or 1 builds the game layout, so debug_dragdrop (index 2) gets that
    /// layout.
    /// </summary>
    private static void Construire(int scene)
    {
        if (scene == 0) Menu();
        else if (scene == 1) Chargement();
        else Jeu();
    }

    private static void Menu()
    {
        var donnees = Objet("GameData");
        donnees.AddComponent<StudioEventEmitter>();
        donnees.AddComponent<GameData>();
        var canvas = Objet("Canvas").AddComponent<CanvasControler>();
        canvas.CentrePanel = Texte("CentrePanel", "Post office").gameObject;
        canvas.CentreInFirePanel = Texte("CentreInFirePanel", "Post office on fire").gameObject;
        // Only the plain centre panel shows at first; the fire version starts hidden.
        canvas.CentreInFirePanel.SetActive(false);
        // The menu starts inactive, and the engine clicks only active objects, so its buttons
        // respond only once something activates it.
        var menu = canvas.MainMenu = Objet("MainMenu", actif: false);
        var mainMenu = menu.AddComponent<MainMenu>();
        var credits = Texte("CreditsPanel", "Credits: the post office team").gameObject;
        credits.SetActive(false);
        credits.AddComponent<Credits>().mainMenu = menu;
        Bouton(menu, "Play").AddListener(mainMenu.PlayGame);
        // This button does the swap itself: it shows the credits panel and hides the menu.
        Bouton(menu, "Credits").AddListener(() => { credits.SetActive(true); menu.SetActive(false); });
        Bouton(menu, "Quit").AddListener(mainMenu.QuitGame);
    }

    private static void Chargement()
    {
        var camera = CameraPrincipale();
        // The black overlay is a child of the camera and starts with alpha 0, fully transparent,
        // for CameraFadeOut to raise.
        var noir = Dessin(Objet("Fondu", parent: camera), "fondu", new Color(0, 0, 0, 0));
        Regler(camera.AddComponent<CameraFadeOut>(), "ecranNoir", noir);
        var prefabs = Objet("Prefabs", actif: false);
        // Objet sets the parent before the position, so (0, -1) is a world position; the jet stays
        // inactive because its parent Prefabs is.
        var jet = Objet("JetEau", 0, -1, prefabs);
        Dessin(jet, "jet_eau", Color.white);
        var flammes = Objet("Flammes", 0, 2);
        Dessin(flammes, "flammes", Color.white);
        var suivant = Texte("Suivant", "Go to next");
        suivant.gameObject.AddComponent<ButtonNext>();
        // Three name/value pairs: flammes gets the Image on Barre, gotoNext the Suivant text, and
        // groupeFlammes the flame object.
        Regler(Objet("LoadingManager").AddComponent<LoadingManager>(), "flammes", Objet("Barre").AddComponent<Image>(), "gotoNext", suivant, "groupeFlammes", flammes);
        var camion = Objet("Camion", 0, -2);
        Dessin(camion, "camion", Color.white);
        Boite(camion, 4, 2);
        camion.AddComponent<StudioEventEmitter>();
        Regler(camion.AddComponent<CamionPompier>(), "jetEau", jet);
        camion.AddComponent<AnimationCamion>();
    }

    private static void Jeu()
    {
        CameraPrincipale();
        var prefabs = Objet("Prefabs", actif: false);
        var courrier = Objet("Courrier", 0, 0, prefabs);
        Dessin(courrier, "courrier", Color.white);
        Boite(courrier, 1, 0.7f);
        courrier.AddComponent<StudioEventEmitter>();
        // Regler returns the Courrier itself, kept as modele and given below to the Spawner and to
        // each bin.
        var modele = Regler(courrier.AddComponent<Courrier>(), "noeud", Dessin(Objet("Noeud", 0, 0, courrier), "noeud", Color.white),
            "spriteLettre", Sprites("lettre1", "noeud_lettre1", "lettre2", "noeud_lettre2"),
            "spriteColis", Sprites("colis1", "noeud_colis1", "colis2", "noeud_colis2"), "spriteSeau", new Sprite("seau"),
            "motifRouge", new Color(1, 0, 0, 1), "motifBleu", new Color(0, 0, 1, 1), "motifJaune", new Color(1, 1, 0, 1),
            "destinationA", new Sprite("destination_a"));

        var gm = Objet("GameManager").AddComponent<GameManager>();
        // With MOTIF, bins judge mail by colour pattern (see Conteneur.courrierCompatible).
        gm.elementToCompare = elementCompare.MOTIF;
        gm.filtre = Objet("Filtre");
        Dessin(gm.filtre, "filtre", new Color(1, 0, 0, 0.3f));
        gm.cptPts = Texte("Compteur", "00000");
        var finDePartie = Objet("GameOver");
        // The three result texts start empty and are children of GameOver.
        Regler(gm, "points", Texte("Points", "", finDePartie), "erreurs", Texte("Erreurs", "", finDePartie), "max", Texte("Max", "", finDePartie));

        // Regler returns the Spawner, so its public GM field is set in the same expression.
        Regler(Objet("Spawner", -6, 0.7f).AddComponent<Spawner>(), "prefabCourrier", modele).GM = gm;
        var tapis = Objet("Tapis", 0, 0.7f, tag: "Tapis");
        Dessin(tapis, "tapis", Color.white);
        Boite(tapis, 12, 3);
        tapis.AddComponent<TapisRoulant>();
        // Feu's box spans x 5.5 to 7.5 and the belt's spans -6 to 6. The engine's overlap test
        // gives |6.5 - 0| × 2 = 13 < 12 + 2 = 14, so the two touch from the first step.
        var feu = Objet("Feu", 6.5f, 0.7f, tag: "Fire");
        Boite(feu, 2, 3);
        feu.AddComponent<StudioEventEmitter>();
        Regler(feu.AddComponent<Incinerateur>(), "animNiv1", Anim(feu, "FeuNiv1"), "animNiv2", Anim(feu, "FeuNiv2"),
            "animNiv3", Anim(feu, "FeuNiv3"), "animNivMax", Anim(feu, "FeuNiv4"));
        // x = 2i - 2 puts the bins at -2, 0 and 2. With 2-wide boxes, neighbours give |2| × 2 = 4,
        // not < 2 + 2, so adjacent bins don't count as overlapping.
        for (int i = 0; i < 3; i++)
        {
            var bac = Objet("Bac" + (i + 1), 2 * i - 2, -3, tag: "Bin");
            Dessin(bac, "bac", Color.white);
            Boite(bac, 2, 2);
            Regler(bac.AddComponent<Conteneur>(), "modeleCourrier", modele);
        }

        var jauge = Objet("Jauge", -6, 3.5f);
        Dessin(jauge, "jauge1", Color.white);
        // The needle is a child of the gauge placed at the same world point.
        var aiguille = Objet("Aiguille", -6, 3.5f, jauge);
        Dessin(aiguille, "aiguille", Color.white);
        var j = jauge.AddComponent<Jauge>();
        j.aiguille = aiguille.transform;
        (j.jauge1, j.jauge2, j.jauge3, j.jauge4, j.jaugeErreur) = (new Sprite("jauge1"), new Sprite("jauge2"), new Sprite("jauge3"), new Sprite("jauge4"), new Sprite("jauge_erreur"));

        var rideau = Objet("Rideau");
        // z -9 puts the curtain between the camera (z -10) and everything else at z 0.
        rideau.transform.position = new Vector3(0, 0, -9);
        Dessin(rideau, "rideau", Color.white);
        Regler(rideau.AddComponent<RideauFer>(), "UIGameOver", finDePartie);
    }

    /// <summary>
    /// Every GameObject in this file is created here. The parent is set before the position, so x
    /// and y are world coordinates even for children.
    /// </summary>
    private static GameObject Objet(string nom, float x = 0, float y = 0, GameObject parent = null, string tag = "Untagged", bool actif = true)
    {
        var o = new GameObject(nom) { tag = tag };
        o.transform.parent = parent?.transform;
        o.transform.position = new Vector3(x, y, 0);
        o.SetActive(actif);
        return o;
    }

    private static GameObject CameraPrincipale()
    {
        var camera = Objet("Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        return camera;
    }

    private static SpriteRenderer Dessin(GameObject o, string sprite, Color couleur)
    {
        var s = o.AddComponent<SpriteRenderer>();
        (s.sprite, s.color) = (new Sprite(sprite), couleur);
        return s;
    }

    /// <summary>
    /// Each fire level is a child of the fire at its position, drawn with the sprite of the same
    /// name.
    /// </summary>
    private static GameObject Anim(GameObject feu, string nom)
    {
        var anim = Objet(nom, 6.5f, 0.7f, feu);
        Dessin(anim, nom, Color.white);
        return anim;
    }

    /// <summary>
    /// The box is centred on the object's position, so its edges are at ± half the width and
    /// height.
    /// </summary>
    private static void Boite(GameObject o, float largeur, float hauteur) => o.AddComponent<BoxCollider2D>().size = new Vector2(largeur, hauteur);

    private static Sprite[] Sprites(params string[] noms) => noms.Select(n => new Sprite(n)).ToArray();

    private static Text Texte(string nom, string texte, GameObject parent = null)
    {
        var t = Objet(nom, parent: parent).AddComponent<Text>();
        t.text = texte;
        return t;
    }

    /// <summary>
    /// The button's label is a child of the menu, named and titled with the same text; its onClick
    /// event is returned so callers attach listeners directly.
    /// </summary>
    private static UnityEngine.Events.UnityEvent Bouton(GameObject menu, string nom) => Texte(nom, nom, menu).gameObject.AddComponent<Button>().onClick;

    // Les champs [SerializeField] private, comme l'inspecteur les règle.
    private static T Regler<T>(T composant, params object[] champs)
    {
        // Pairs are read as (name, value) at i = 0, 2, 4… For example, the GameManager call sets
        // points, erreurs and max. A name that matches no field of T makes GetField return null,
        // and the call then throws.
        for (int i = 0; i < champs.Length; i += 2)
            typeof(T).GetField((string)champs[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(composant, champs[i + 1]);
        return composant;
    }
}

// Le rôle de l'Animator du camion : son animation d'arrivée se termine 2 s après le début de la scène.
public class AnimationCamion : MonoBehaviour
{
    private float duree = 2f;

    void Update()
    {
        duree -= Time.deltaTime;
        // The count starts at 2 s and drops 0.02 s per frame, so it reaches zero after about 100
        // frames. From then on it sets AnimationFinie every frame.
        if (duree <= 0) GetComponent<CamionPompier>().AnimationFinie = true;
    }
}
