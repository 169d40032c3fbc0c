/*
 * Runs the game as a text loop. It builds the first scene and prints the screen. It then reads one
 * command per line, hands it to the engine's wait, click, press or release, and prints the screen
 * again. It stops at end of input or once the game sets the quit flag.
 */
using System;
using UnityEngine;

// Lit les commandes tapées (wait S, click NOM, press X Y, release X Y) et affiche l'écran après chacune.
public static class Program
{
    public static void Main()
    {
        Scenes.Demarrer();
        Console.WriteLine(Moteur.Ecran());
        string ligne;
        while (!Moteur.quitter && (ligne = Console.ReadLine()) != null)
        {
            var mots = ligne.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (mots.Length > 0 ? mots[0] : "")
            {
                case "wait":
                    Moteur.Attendre(float.Parse(mots[1]));
                    break;
                case "click":
                    Moteur.Cliquer(mots[1]);
                    break;
                case "press":
                    Moteur.Appuyer(float.Parse(mots[1]), float.Parse(mots[2]));
                    break;
                case "release":
                    Moteur.Relacher(float.Parse(mots[1]), float.Parse(mots[2]));
                    break;
                default:
                    Console.WriteLine("commands: wait S, click NAME, press X Y, release X Y");
                    // An empty or unknown command prints the usage and skips the screen print
                    // below.
                    continue;
            }
            Console.WriteLine(Moteur.Ecran());
        }
    }
}
