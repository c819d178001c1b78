/*
 * Collects an age bracket and an email from the player and sends them only once both are present.
 * Each Choose method stores one bracket string. SendQuestionaire posts the pair through
 * Integration, re-enables the top bar home button and hides this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Questionaire : MonoBehaviour
{

    public Toggle toggle8;
    public Toggle toggle912;
    public Toggle toggle1317;
    public Toggle toggle18;
    public Text notice;
    public InputField emailInput;
    public string ageToggled;

    void Start()
    {
        ageToggled = null;
    }
    public void Choose8orYounger()
    {
        ageToggled = "8";
    }
    public void Choose912()
    {
        ageToggled = "9-12";
    }
    public void Choose1317()
    {
        ageToggled = "13-17";
    }
    public void Choose18()
    {
        ageToggled = "18";
    }
    public void SendQuestionaire()
    {
        // ageToggled stays null until a Choose method runs, so nothing is sent before a bracket is
        // picked.
        if (ageToggled != null && ContainsEmail(emailInput.text))
        {
            StartCoroutine(Integration.instance.PostQuestionaire(ageToggled, emailInput.text));
            GlobalManager.instance.topBarHomebutton.enabled = true;
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// The only check is for an "@" character. On failure it shows the notice text and the panel
    /// stays open.
    /// </summary>
    bool ContainsEmail(string input)
    {
        if (input.Contains("@"))
        {
            return true;
        }
        else
        {
            notice.enabled = true;

            return false;
        }
    }
}
