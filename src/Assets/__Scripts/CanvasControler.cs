/*
 * Two-step intro timer. After targetTime seconds it swaps the centre panel for the burning one;
 * 0.6 seconds later it shows the main menu and starts the music through GameData.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CanvasControler : MonoBehaviour
{
    public GameObject CentrePanel, CentreInFirePanel, MainMenu;
    private bool CentreInFirePanelState = false;
    public float targetTime = 2f;
    void Update()
    {
        if(targetTime > 0.0f){
            targetTime -= Time.deltaTime;
            // Calls timerEnded once per countdown. After the second call targetTime stays at or
            // below zero, so Update does nothing more.
            if(targetTime <= 0.0f){
                timerEnded();
            }
        }
    }

    void timerEnded(){
        Debug.Log("timerEnded! "+CentreInFirePanelState.ToString());
        if(!CentreInFirePanelState){
            CentreInFirePanelState = !CentreInFirePanelState;
            CentreInFirePanel.SetActive(true);
            CentrePanel.SetActive(false);
            targetTime = 0.6f;
        }else{
            CentrePanel.SetActive(false);
            MainMenu.SetActive(true);
            CentreInFirePanel.SetActive(true);
            FindObjectOfType<GameData>().lancerMusique(); 
        }
    }
}
