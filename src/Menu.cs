/*
 * Runs a vertical menu where only the selected option's object is active. Up and down wrap the
 * selection around the list. Cancel quits from the Title scene and otherwise loads Title. Confirm
 * loads the scene named on the selected MenuOption.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    private int active;
    [SerializeField] private List<Transform> options = new List<Transform>();

    private void Start() 
    {
        active = 0;
        SetActiveOption(active);        
        
    }
    // Update is called once per frame
    void Update()
    {
        bool esc = Input.GetButtonDown("Cancel");
        bool z = Input.GetButtonDown("Pickup");
        bool x = Input.GetButtonDown("Jump");
        bool submit = Input.GetButtonDown("Submit"); 

        // Requiring both the button press and the axis sign turns the Vertical axis into separate
        // one-press up and down events.
        bool upKey = Input.GetButtonDown("Vertical") && Input.GetAxisRaw("Vertical") > 0;
        bool downKey = Input.GetButtonDown("Vertical") && Input.GetAxisRaw("Vertical") < 0;

        // The branches form an else-if chain, so cancel wins over navigation and navigation wins
        // over confirm in the same frame.
        if(esc)
        {
            if(SceneManager.GetActiveScene().name == "Title")
            {
                Application.Quit();
            }
            else
            {
                SceneManager.LoadScene("Title");
            }
        }
        else if(upKey)
        {
            active--;
            if(active < 0)
            {
                active = options.Count-1;
            }
            SetActiveOption(active);
        }
        else if(downKey)
        {
            active++;
            if(active >= options.Count)
            {
                active = 0;
            }
            SetActiveOption(active);
        }
        else
        {
            if(z || x || submit)
            {
                SceneManager.LoadScene(options[active].GetComponent<MenuOption>().scene);
            }
        }
    }

    /// <summary>
    /// Turning every option off except the chosen one makes the active object double as the
    /// highlight.
    /// </summary>
    private void SetActiveOption(int num)
    {
        for (int i = 0; i < options.Count; i++)
        {
            if(num == i)
            {
                options[i].gameObject.SetActive(true);
            }
            else
            {
                options[i].gameObject.SetActive(false);
            }
        }
    }
}
