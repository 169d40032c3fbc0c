// Stand-in for the Unity player, not the real one: a small engine that runs the frames, the coroutines, the
// triggers, the mouse and the UI clicks, loads the scenes that the host builds and lists what the screen shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FMODUnity;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Moteur
    {
        private class Routine
        {
            public MonoBehaviour proprio;
            public IEnumerator corps;
            public float reveil;
        }

        internal static List<GameObject> objets;
        private static List<Routine> routines;
        private static List<(GameObject objet, float quand)> aDetruire;
        private static HashSet<MonoBehaviour> eveilles, demarres;
        private static HashSet<(BoxCollider2D, BoxCollider2D)> contacts;
        private static GameObject presse;
        private static Action<int> construire;
        internal static string[] scenes;
        internal static int sceneActive, sceneDemandee;
        public static bool quitter;
        private static float temps;

        public static void Demarrer(string[] noms, Action<int> constructeur)
        {
            objets = new List<GameObject>();
            routines = new List<Routine>();
            aDetruire = new List<(GameObject, float)>();
            eveilles = new HashSet<MonoBehaviour>();
            demarres = new HashSet<MonoBehaviour>();
            contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            presse = null;
            quitter = false;
            temps = 0;
            scenes = noms;
            construire = constructeur;
            sceneDemandee = 0;
            Nettoyer();
        }

        public static void Attendre(float secondes)
        {
            for (int i = 0; i < Math.Round(secondes / Time.deltaTime); i++) Avancer();
        }

        // Souris : appui sur le collider le plus proche de la caméra (le plus récent à égalité).
        public static void Appuyer(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            // Takes x and y as world coordinates and tests each box's bounds, nearest z first.
            // Unity instead casts a ray from the camera through a screen-space mouse position.
            presse = Actifs().SelectMany(o => o.composants.OfType<BoxCollider2D>())
                .Where(b => b.enabled && Math.Abs(b.transform.position.x - x) * 2 <= b.size.x && Math.Abs(b.transform.position.y - y) * 2 <= b.size.y)
                .Reverse().OrderBy(b => b.transform.position.z).FirstOrDefault()?.gameObject;
            if (presse != null) Envoyer(presse, "OnMouseDown");
            Nettoyer();
        }

        public static void Relacher(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Avancer();
            if (presse != null) Envoyer(presse, "OnMouseUp");
            presse = null;
            Nettoyer();
        }

        // Clic d'interface : seulement si le Text ou l'Image de l'objet, s'il en a un, est affiché.
        public static void Cliquer(string nom)
        {
            var cible = Actifs().LastOrDefault(o => o.name == nom);
            var dessin = cible?.composants.OfType<Behaviour>().FirstOrDefault(c => c is Text || c is Image);
            if (cible == null || dessin != null && !dessin.enabled) return;
            foreach (var h in cible.composants.OfType<IPointerDownHandler>().ToList()) h.OnPointerDown(new PointerEventData());
            foreach (var h in cible.composants.OfType<IPointerClickHandler>().ToList()) h.OnPointerClick(new PointerEventData());
            Nettoyer();
        }

        public static string Ecran()
        {
            var lignes = new List<string> { $"scene {sceneActive} {scenes[sceneActive]}, {temps:0.00} s" };
            foreach (var o in Actifs())
            {
                var p = o.transform.position;
                var angle = o.transform.rotation.eulerAngles.z;
                foreach (var c in o.composants)
                    switch (c)
                    {
                        case SpriteRenderer s:
                            lignes.Add($"{o.name} ({p.x:0.##}, {p.y:0.##}) sprite {s.sprite?.name} colour {s.color.r:0.##} {s.color.g:0.##} {s.color.b:0.##} {s.color.a:0.##}" + (angle != 0 ? $" rotation {angle:0.#}" : ""));
                            break;
                        case Text t when t.enabled:
                            lignes.Add($"{o.name} text \"{t.text}\"");
                            break;
                        case Image i when i.enabled:
                            lignes.Add($"{o.name} fill {i.fillAmount:0.##}");
                            break;
                        case StudioEventEmitter e:
                            lignes.Add($"{o.name} sound {(e.IsPlaying() ? "playing" : "stopped")}" + string.Concat(e.parametres.Select(kv => $" {kv.Key}={kv.Value}")));
                            break;
                    }
            }
            return string.Join("\n", lignes);
        }

        internal static List<GameObject> Actifs() => objets.Where(o => o.actif).ToList();

        private static List<MonoBehaviour> Scripts(IEnumerable<GameObject> dans) => dans.Where(o => o.actif).SelectMany(o => o.composants.OfType<MonoBehaviour>()).ToList();

        private static void Avancer()
        {
            temps += Time.deltaTime;
            // Scripts on objects created or activated during the previous step get Awake only
            // here. Unity calls Awake at once, inside AddComponent or SetActive(true).
            Eveiller(objets, "Awake", eveilles);
            Eveiller(objets, "Start", demarres);
            // Scripts lists every MonoBehaviour on active objects, so a script with enabled set to
            // false still gets Update and LateUpdate, which Unity skips.
            foreach (var b in Scripts(objets)) Appeler(b, "Update");
            // A routine whose owner is inactive waits here and resumes after reactivation. Unity
            // stops an object's coroutines when the object is deactivated.
            foreach (var r in routines.ToList()) if (r.reveil <= temps && r.proprio.gameObject.actif) Poursuivre(r);
            foreach (var b in Scripts(objets)) Appeler(b, "LateUpdate");
            Contacts();
            Nettoyer();
        }

        // Awake ou Start, une fois pour chaque script actif qui ne l'a pas encore reçu.
        private static void Eveiller(IEnumerable<GameObject> dans, string message, HashSet<MonoBehaviour> faits)
        {
            foreach (var b in Scripts(dans)) if (b.gameObject.actif && faits.Add(b)) Appeler(b, message);
        }

        // Fin d'image : destructions échues, puis chargement de scène demandé.
        private static void Nettoyer()
        {
            foreach (var d in aDetruire.Where(d => d.quand <= temps).ToList())
            {
                aDetruire.Remove(d);
                Effacer(d.objet);
            }
            if (sceneDemandee >= 0)
            {
                foreach (var o in objets.Where(o => o.transform.parent == null && !o.garde).ToList()) Effacer(o);
                sceneActive = sceneDemandee;
                sceneDemandee = -1;
                construire(sceneActive);
                Eveiller(objets, "Awake", eveilles);
                Eveiller(objets, "Start", demarres);
            }
            routines.RemoveAll(r => r.proprio.gameObject.detruit);
        }

        private static bool Sous(GameObject o, GameObject ancetre)
        {
            for (var t = o.transform; t != null; t = t.parent) if (t.gameObject == ancetre) return true;
            return false;
        }

        private static void Effacer(GameObject racine)
        {
            foreach (var o in objets.Where(o => Sous(o, racine)).ToList())
            {
                o.detruit = true;
                o.composants.ForEach(c => c.detruit = true);
                objets.Remove(o);
            }
        }

        internal static void Detruire(GameObject objet, float delai) => aDetruire.Add((objet, temps + delai));

        internal static void Lancer(MonoBehaviour proprio, IEnumerator corps)
        {
            var r = new Routine { proprio = proprio, corps = corps };
            routines.Add(r);
            Poursuivre(r);
        }

        private static void Poursuivre(Routine r)
        {
            if (!r.corps.MoveNext()) routines.Remove(r);
            else r.reveil = temps + (r.corps.Current is WaitForSeconds w ? w.secondes : 0);
        }

        private static void Envoyer(GameObject o, string message, params object[] args)
        {
            foreach (var b in o.composants.OfType<MonoBehaviour>().ToList()) Appeler(b, message, args);
        }

        private static void Appeler(MonoBehaviour b, string message, params object[] args)
        {
            var m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && b.gameObject.actif) m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
        }

        private static bool Recouvre(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position;
            return Math.Abs(pa.x - pb.x) * 2 < a.size.x + b.size.x && Math.Abs(pa.y - pb.y) * 2 < a.size.y + b.size.y;
        }

        // Triggers : les paires de BoxCollider2D qui commencent ou cessent de se recouvrir.
        private static void Contacts()
        {
            // Any two enabled boxes trigger each other here, after LateUpdate, with no Rigidbody2D
            // or isTrigger flag. Unity needs a Rigidbody2D and a trigger collider in the pair, and
            // sends trigger messages in its physics step before Update.
            var boites = Actifs().SelectMany(o => o.composants.OfType<BoxCollider2D>()).Where(b => b.enabled).ToList();
            var nouveaux = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boites.Count; i++)
                for (int j = i + 1; j < boites.Count; j++)
                    if (Recouvre(boites[i], boites[j])) nouveaux.Add((boites[i], boites[j]));
            foreach (var (a, b) in nouveaux.Except(contacts).ToList())
            {
                Envoyer(a.gameObject, "OnTriggerEnter2D", b);
                Envoyer(b.gameObject, "OnTriggerEnter2D", a);
            }
            foreach (var (a, b) in contacts.Except(nouveaux).ToList())
            {
                Envoyer(a.gameObject, "OnTriggerExit2D", b);
                Envoyer(b.gameObject, "OnTriggerExit2D", a);
            }
            contacts = nouveaux;
        }

        // Instantiate : copie l'objet avec ses enfants et ses composants ; les références internes pointent sur la copie.
        internal static T Cloner<T>(T original) where T : Object
        {
            var racine = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            foreach (var o in objets.Where(o => Sous(o, racine)).ToList())
            {
                var c = new GameObject(o == racine ? o.name + "(Clone)" : o.name) { tag = o.tag };
                c.SetActive(o.activeSelf);
                copies[o] = c;
                copies[o.transform] = c.transform;
                foreach (var k in o.composants.Skip(1)) copies[k] = c.Ajouter((Component)Activator.CreateInstance(k.GetType()));
            }
            foreach (var (de, vers) in copies.Where(p => p.Key is Component))
                for (var t = de.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var v = f.GetValue(de);
                        f.SetValue(vers, v is Object ov && copies.TryGetValue(ov, out var nv) ? nv : v);
                    }
            var clone = (GameObject)copies[racine];
            clone.transform.parent = null;
            Eveiller(copies.Values.OfType<GameObject>(), "Awake", eveilles);
            return (T)copies[original];
        }
    }
}
