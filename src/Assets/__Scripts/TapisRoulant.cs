/*
 * Belt whose speed is re-read from GameManager.getVitesse each frame; mail items copy that speed
 * when they touch the belt.
 */
using UnityEngine;

public class TapisRoulant : MonoBehaviour
{
    private GameManager GM;

    public float vitesse = 1f;

    private void Start()
    {
        GM = FindObjectOfType<GameManager>();
    }

    private void Update()
    {
        vitesse = GM.getVitesse();
    }

    private void majAnim(int anim)
    {
    }
    private void stopTapis()
    {
        vitesse = 0f;
    }
}
