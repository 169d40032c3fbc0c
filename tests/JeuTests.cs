/*
 * Xunit tests that drive the game through Moteur: they start scenes, wait, click, press, drag and
 * release, then check scene indices, object positions, FMOD emitters and the text that
 * Moteur.Ecran returns. Jeu boots the intro, loads scene 2 and hands back the GameManager.
 * Prochaine waits for a Courrier to appear, Bac picks a container position, and Glisser drags a
 * courrier there. Fin forces the game to end and returns the final screen. The assembly attribute
 * makes every test run one after another, because they share the loaded scenes, FindObjectOfType
 * results and the redirected Console.
 */
using System;
using System.IO;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JeuTests
{
    /// <summary>
    /// Returns whichever loaded object of type T Unity finds, or null when none is loaded.
    /// </summary>
    private static T Trouver<T>() where T : Object => Object.FindObjectOfType<T>();
    private static StudioEventEmitter Musique => Trouver<GameData>().GetComponent<StudioEventEmitter>();
    /// <summary>
    /// The name must start a line of the screen dump and be followed by a space, so "Points" does
    /// not match a longer name such as "PointsPanel".
    /// </summary>
    private static bool Affiche(string nom) => Moteur.Ecran().Contains("\n" + nom + " ");

    private static void AttendreQue(Func<bool> condition)
    {
        // Polls at most 5000 times with 0.02 steps, about 100 seconds. If the condition never
        // holds it returns silently, and the caller's next assertion reports the failure.
        for (int i = 0; i < 5000 && !condition(); i++) Moteur.Attendre(0.02f);
    }

    private static GameManager Jeu()
    {
        Scenes.Demarrer();
        // The first test shows the main menu and music are up after 2.64 of waiting, so 2.7 gets
        // past the intro before the game scene is loaded.
        Moteur.Attendre(2.7f);
        SceneManager.LoadScene(2);
        // One step lets the loaded scene's objects exist before the GameManager is looked up.
        Moteur.Attendre(0.02f);
        return Trouver<GameManager>();
    }

    private static Courrier Prochaine()
    {
        AttendreQue(() => Object.FindObjectsOfType<Courrier>().Any());
        // Only called after at least one Courrier exists, so Last never meets an empty array.
        return Object.FindObjectsOfType<Courrier>().Last();
    }

    /// <summary>
    /// With bon true this takes a container whose motif equals the courrier's. With false it takes
    /// the first one whose motif differs.
    /// </summary>
    private static Vector3 Bac(Courrier c, bool bon) => Object.FindObjectsOfType<Conteneur>().First(b => (b._motifCourrier == c.motif) == bon).transform.position;

    private static void Glisser(Courrier c, float x, float y)
    {
        // Presses on the courrier's current position, then releases at the target so the drop
        // lands there.
        Moteur.Appuyer(c.transform.position.x, c.transform.position.y);
        Moteur.Relacher(x, y);
        Moteur.Attendre(0.04f);
    }

    private static string Fin(GameManager gm)
    {
        // Ten lost lives end the game, as the last loop of the fire-level test shows when the
        // filter turns on at ten. The final "Points" panel is then awaited.
        gm.modificationVies(10);
        AttendreQue(() => Affiche("Points"));
        return Moteur.Ecran();
    }

    [Fact]
    public void Intro_panneau_en_feu_puis_menu_et_musique()
    {
        Scenes.Demarrer();
        var canvas = Trouver<CanvasControler>();
        // At 2.04 the burning panel is up while the menu and music are not. By 2.64 both have
        // started.
        Moteur.Attendre(2.04f);
        Assert.True(canvas.CentreInFirePanel.activeSelf);
        Assert.False(canvas.CentrePanel.activeSelf);
        Assert.False(canvas.MainMenu.activeSelf || Musique.IsPlaying());
        Moteur.Attendre(0.6f);
        Assert.True(canvas.MainMenu.activeSelf && Musique.IsPlaying());
    }

    [Fact]
    public void Play_charge_la_scene_suivante()
    {
        Scenes.Demarrer();
        Moteur.Attendre(2.7f);
        Moteur.Cliquer("Play");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Trouver<LoadingManager>() && Musique.IsPlaying());
    }

    [Fact]
    public void Quit_ecrit_au_journal_et_termine_le_programme()
    {
        var sortie = new StringWriter();
        Console.SetOut(sortie);
        // The scripted input waits out the intro and clicks Quit. "wait 1" must still be unread
        // afterwards, which proves Main returned right after the quit message.
        Console.SetIn(new StringReader("wait 2.7\nclick Quit\nwait 1\n"));
        Program.Main();
        Assert.Contains("Quit game requested!", sortie.ToString());
        Assert.Equal("wait 1", Console.In.ReadLine());
    }

    [Fact]
    public void Credits_montre_les_credits_et_revient_au_menu()
    {
        Scenes.Demarrer();
        Moteur.Attendre(2.7f);
        var menu = Trouver<CanvasControler>().MainMenu;
        Moteur.Cliquer("Credits");
        Assert.False(menu.activeSelf);
        Assert.True(Affiche("CreditsPanel"));
        Moteur.Cliquer("CreditsPanel");
        Assert.True(menu.activeSelf);
        Assert.False(Affiche("CreditsPanel"));
    }

    [Fact]
    public void Chargement_la_barre_se_vide_et_le_jet_d_eau_l_accelere()
    {
        Scenes.Demarrer();
        SceneManager.LoadScene(1);
        Moteur.Attendre(2.12f);
        Assert.False(Affiche("Suivant"));
        // A press at (0, -2) makes the fire truck's emitter play and spawns a JetEau clone. By
        // 0.42 later the clone is gone and the bar reads 0.7 to 0.85.
        Moteur.Appuyer(0, -2);
        Assert.True(Trouver<CamionPompier>().GetComponent<StudioEventEmitter>().IsPlaying() && Affiche("JetEau(Clone)"));
        Moteur.Attendre(0.42f);
        Assert.False(Affiche("JetEau(Clone)"));
        Assert.InRange(Trouver<Image>().fillAmount, 0.7f, 0.85f);
        Moteur.Attendre(2.4f);
        // At 2.12 + 0.42 + 2.4 = 4.94 the loading is done, so Suivant is shown and no Flammes
        // object remains.
        Assert.True(Affiche("Suivant"));
        Assert.False(Affiche("Flammes"));
    }

    [Fact]
    public void Suivant_fondu_au_noir_puis_le_jeu()
    {
        Scenes.Demarrer();
        SceneManager.LoadScene(1);
        Moteur.Attendre(5.2f);
        Moteur.Cliquer("Suivant");
        Moteur.Attendre(0.5f);
        // Halfway through the fade the black overlay has alpha 0.5 and scene 1 is still active.
        // About 1.04 after the click, debug_dragdrop is active.
        Assert.Contains("Fondu (0, 0) sprite fondu colour 0 0 0 0.5", Moteur.Ecran());
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Moteur.Attendre(0.54f);
        Assert.Equal("debug_dragdrop", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Apparition_d_un_courrier_au_debut_du_tapis()
    {
        Jeu();
        Moteur.Attendre(2.04f);
        var c = Assert.Single(Object.FindObjectsOfType<Courrier>());
        // A new courrier appears at the left end of the belt, x between -6 and -5.5.
        Assert.InRange(c.transform.position.x, -6f, -5.5f);
        Assert.InRange(c.transform.position.y, -0.15f, 1.6f);
        Assert.StartsWith(c.type == TypeCourrier.LETTRE ? "lettre" : "colis", c.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(c.getMotif(c.motif), Object.FindObjectsOfType<SpriteRenderer>().Last().color);
    }

    [Fact]
    public void Pas_plus_de_huit_courriers_a_la_fois()
    {
        var gm = Jeu();
        // Eight increments hold no courrier on screen for 6 seconds. Dropping back to seven lets
        // exactly one spawn within 3 seconds.
        for (int i = 0; i < 8; i++) gm.incrementLettre(1);
        Moteur.Attendre(6);
        Assert.Empty(Object.FindObjectsOfType<Courrier>());
        gm.incrementLettre(-1);
        Moteur.Attendre(3);
        Assert.Single(Object.FindObjectsOfType<Courrier>());
    }

    [Fact]
    public void Le_tapis_porte_le_courrier_jusqu_au_feu()
    {
        Jeu();
        var c = Prochaine();
        float x = c.transform.position.x;
        Moteur.Attendre(1);
        // Moving about 2 units in one second matches the starting belt speed of 2 used in the
        // difficulty test.
        Assert.InRange(c.transform.position.x - x, 1.9f, 2.1f);
        AttendreQue(() => !c.gameObject.activeSelf);
        Moteur.Attendre(0.02f);
        Assert.True(Trouver<Incinerateur>().GetComponent<StudioEventEmitter>().IsPlaying());
        // The needle reads 72 = 90 - 18 × 1, so the burned courrier cost one life.
        Assert.Equal(72, Trouver<Jauge>().aiguille.rotation.eulerAngles.z, 3);
    }

    [Fact]
    public void Tri_dans_le_bon_bac()
    {
        var gm = Jeu();
        var c = Prochaine();
        var bac = Bac(c, true);
        Glisser(c, bac.x, bac.y);
        // Unity's bool conversion gives false for a destroyed object, so this asserts the sorted
        // courrier was removed.
        Assert.False(c);
        Assert.Equal("00001", gm.cptPts.text);
    }

    [Fact]
    public void Lache_sur_le_tapis_il_repart_sur_rien_il_disparait()
    {
        Jeu();
        var c = Prochaine();
        // Dropped on the belt at (0, 1), the courrier moves about 1 unit in 0.5, so it resumes at
        // speed 2. Dropped at (0, 5) it is destroyed.
        Glisser(c, 0, 1);
        float x = c.transform.position.x;
        Moteur.Attendre(0.5f);
        Assert.InRange(c.transform.position.x - x, 0.9f, 1.1f);
        Glisser(c, 0, 5);
        Assert.False(c);
    }

    [Fact]
    public void A_cheval_sur_deux_bacs_le_courrier_est_recu_une_fois()
    {
        var gm = Jeu();
        var c = Prochaine();
        var bac = Bac(c, true);
        // Shifting the drop one unit toward the centre puts the courrier across two bins, yet only
        // one point and no error are counted.
        Glisser(c, bac.x < 0 ? bac.x + 1 : bac.x - 1, bac.y);
        Assert.Equal("00001", gm.cptPts.text);
        Assert.Contains("Erreurs text \"Errors done : 0\"", Fin(gm));
    }

    [Fact]
    public void Combo_max_et_erreurs_en_fin_de_partie()
    {
        var gm = Jeu();
        // The run goes right, right, wrong, right, which gives 3 correct, 1 error and a best
        // streak of 2. The error ends the first streak, and the last streak is only 1.
        foreach (bool bon in new[] { true, true, false, true })
        {
            var c = Prochaine();
            var bac = Bac(c, bon);
            Glisser(c, bac.x, bac.y);
        }
        var ecran = Fin(gm);
        Assert.Contains("Points text \"Correct sorted : 3\"", ecran);
        Assert.Contains("Erreurs text \"Errors done : 1\"", ecran);
        Assert.Contains("Max text \"Max combo : 2\"", ecran);
    }

    [Fact]
    public void Compatibilite_par_motif_par_destination_et_sans_critere()
    {
        var gm = Jeu();
        var c = Prochaine();
        var bacs = Object.FindObjectsOfType<Conteneur>();
        Assert.Equal(new[] { c.motif }, bacs.Where(b => b.courrierCompatible(c)).Select(b => b._motifCourrier));
        gm.elementToCompare = elementCompare.DESTINATION;
        bacs[0]._destinationCourrier = c.dest;
        // (dest + 1) % 3 always picks another of the three destinations, for example 2 becomes 0.
        bacs[1]._destinationCourrier = (DestinationCourrier)(((int)c.dest + 1) % 3);
        Assert.True(bacs[0].courrierCompatible(c));
        Assert.False(bacs[1].courrierCompatible(c));
        gm.elementToCompare = elementCompare.NONE;
        Assert.All(bacs, b => Assert.True(b.courrierCompatible(c)));
    }

    [Fact]
    public void Les_bacs_prennent_trois_couleurs_au_hasard()
    {
        // Ten fresh games each check that every bin's colour equals getMotif of its motif, then
        // record that game's motifs as a comma-joined string.
        var tirages = Enumerable.Range(0, 10).Select(_ =>
        {
            Jeu();
            var c = Prochaine();
            var bacs = Object.FindObjectsOfType<Conteneur>();
            Assert.All(bacs, b => Assert.Equal(c.getMotif(b._motifCourrier), b.GetComponent<SpriteRenderer>().color));
            return string.Join(",", bacs.Select(b => b._motifCourrier));
        }).ToList();
        Assert.All(tirages, t => Assert.Equal(3, t.Split(',').Distinct().Count()));
        // Every draw must hold three different motifs, and at least two of the ten draws must
        // differ.
        Assert.True(tirages.Distinct().Count() > 1);
    }

    [Fact]
    public void Dix_courriers_tries_accelerent_le_jeu()
    {
        Jeu();
        for (int i = 0; i < 10; i++)
        {
            var c = Prochaine();
            var bac = Bac(c, true);
            Glisser(c, bac.x, bac.y);
        }
        Assert.Equal(2.4f, Trouver<TapisRoulant>().vitesse);
        Assert.Equal(1, Musique.parametres["Vitesse"]);
        Assert.Equal("jauge2", Trouver<Jauge>().GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void Paliers_de_difficulte_a_10_30_et_60()
    {
        var gm = Jeu();
        // Each tuple holds the combo threshold, the belt speed and the x of the spawn delay for
        // levels 2, 3 and 4.
        var paliers = new[] { (10, 2.4f, 1.2f), (30, 2.8f, 1f), (60, 3.3f, 0.8f) };
        float vitessePrecedente = 2f;
        int tries = 0;
        for (int niveau = 2; niveau <= 4; niveau++)
        {
            var (seuil, vitesse, delai) = paliers[niveau - 2];
            // tries carries over between levels, so level 3 climbs from 10 to 29. The speed must
            // stay at the previous value until the increment that reaches the threshold.
            for (; tries < seuil - 1; tries++) gm.incrementCombo(1);
            Moteur.Attendre(0.02f);
            Assert.Equal(vitessePrecedente, Trouver<TapisRoulant>().vitesse);
            gm.incrementCombo(1);
            tries++;
            Moteur.Attendre(0.02f);
            Assert.Equal(vitesse, Trouver<TapisRoulant>().vitesse);
            Assert.Equal(delai, gm.getSpawnDelay().x);
            Assert.Equal(niveau - 1, Musique.parametres["Vitesse"]);
            Assert.Equal("jauge" + niveau, Trouver<Jauge>().GetComponent<SpriteRenderer>().sprite.name);
            vitessePrecedente = vitesse;
        }
    }

    [Fact]
    public void Des_vies_perdues_attisent_le_feu()
    {
        var gm = Jeu();
        // Courriers burn until the error percentage drops below 0.8. The needle at 36 = 90 - 18 ×
        // 3 shows three lives lost, which the table below maps to fire level 2.
        AttendreQue(() => gm.getPourcentageError() < 0.8f);
        Moteur.Attendre(0.02f);
        Assert.True(Affiche("FeuNiv2") && !Affiche("FeuNiv1"));
        Assert.Equal(1, Musique.parametres["Temp"]);
        Assert.Equal(36, Trouver<Jauge>().aiguille.rotation.eulerAngles.z, 3);
    }

    [Fact]
    public void Niveau_du_feu_aiguille_et_filtre_pour_chaque_part_de_vies()
    {
        var gm = Jeu();
        // Indexed by lives lost: levels 1 to 3 each cover three lives, and level 4 covers 9 and
        // 10.
        var niveaux = new[] { 1, 1, 1, 2, 2, 2, 3, 3, 3, 4, 4 };
        for (int perdues = 0; perdues <= 10; perdues++)
        {
            Moteur.Attendre(0.02f);
            Assert.Equal(new[] { "FeuNiv" + niveaux[perdues] }, Object.FindObjectsOfType<SpriteRenderer>().Select(s => s.gameObject.name).Where(n => n.StartsWith("FeuNiv")));
            Assert.Equal(niveaux[perdues] - 1, Musique.parametres["Temp"]);
            // Each lost life lowers the needle by 18, for example 3 lives give 36.
            Assert.Equal(90 - 18 * perdues, Trouver<Jauge>().aiguille.rotation.eulerAngles.z, 3);
            Assert.Equal(perdues == 10, gm.filtre.activeSelf);
            Assert.Equal(perdues == 10, Trouver<Jauge>().GetComponent<SpriteRenderer>().sprite.name == "jauge_erreur");
            gm.modificationVies(1);
        }
    }

    [Fact]
    public void Le_rideau_monte_puis_descend_en_fin_de_partie()
    {
        Jeu();
        Moteur.Attendre(2.4f);
        // The "Mode" parameter is still unset at 2.4 after loading and is 1 by 2.6.
        Assert.False(Musique.parametres.ContainsKey("Mode"));
        Moteur.Attendre(0.2f);
        Assert.Equal(1, Musique.parametres["Mode"]);
        AttendreQue(() => Affiche("Points"));
        // At game end the curtain is at y 0, the belt has stopped, the music is off and the score
        // reads 0.
        Assert.Equal(0, Trouver<RideauFer>().transform.position.y);
        Assert.Equal(0, Trouver<TapisRoulant>().vitesse);
        Assert.False(Musique.IsPlaying());
        Assert.Contains("Points text \"Correct sorted : 0\"", Moteur.Ecran());
    }
}
