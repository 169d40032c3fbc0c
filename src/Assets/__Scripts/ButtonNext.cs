/*
 * On click, plays the camera fade-out and then loads the scene named by nivSuivant once the fade
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.SceneManagement;

public class ButtonNext : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private string nivSuivant = "debug_dragdrop";

    private CameraFadeOut cam;

    void Start()
    {
        cam = FindObjectOfType<CameraFadeOut>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        StartCoroutine(nextLevel());
    }

    IEnumerator nextLevel()
    {
        // FadeOut's return value is used as the wait in seconds, so the scene changes only after
        // the fade has played.
        yield return new WaitForSeconds(cam.FadeOut());
        SceneManager.LoadScene(nivSuivant);
    }
}
