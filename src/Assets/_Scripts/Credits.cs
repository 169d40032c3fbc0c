/*
 * Clicking this credits panel shows mainMenu again and hides the panel itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Credits : MonoBehaviour, IPointerDownHandler
{
    public GameObject mainMenu;
    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        mainMenu.SetActive(true);
        gameObject.SetActive(false);
    }
}
