/*
 * Main menu actions: Start enables the continue button only when the HasSavedGame PlayerPrefs key
 * exists. NewGame wipes all PlayerPrefs and sets that key before loading the battle scene. The
 * remaining methods load scenes or quit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour
{
    [SerializeField] private Button continueButton;

    void Start()
    {
        if (continueButton != null)
        {
            continueButton.interactable = PlayerPrefs.HasKey("HasSavedGame");
        }
    }

    public void NewGame()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("HasSavedGame", 1);
        SceneManager.LoadScene("BattleScene");
    }

    public void ContinueGame()
    {
        SceneManager.LoadScene("BattleScene");
    }

    public void QuitGame()
    {
        Application.Quit();
        Debug.Log("Game Quit");
    }

    public void OpenTutorialScene()
    {
        SceneManager.LoadScene("TutorialScene");
    }
}
