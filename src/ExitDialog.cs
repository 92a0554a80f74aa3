/*
 * Confirmation panel that starts hidden; OK quits the application and Cancel hides the panel
 * again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitDialog : MonoBehaviour
{
    
    void Start()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        
    }

    public void ButtonOk()
    {
        Application.Quit();
    }

    public void ButtonCancel()
    {
        gameObject.SetActive(false);
    }
}
