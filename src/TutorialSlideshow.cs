using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// Picture tutorial: the Next button steps forward and on the last slide switches to returning to
/// the main menu, while Prev steps back and is disabled on the first slide.
/// </summary>
public class TutorialSlideshow : MonoBehaviour
{
    [Header("UI References")]
    public Image slideDisplayImage;
    /// <summary>
    /// Both buttons are optional; a missing button is skipped rather than causing an error.
    /// </summary>
    public Button nextButton;
    public Button prevButton;

    [Header("Button Text Settings")]
    [Tooltip("Text na tlačítku během procházení návodu")]
    public string nextText = "Další >";
    /// <summary>
    /// Only the label changes on the last slide; the button stays the same and its click handler
    /// decides whether to advance or leave.
    /// </summary>
    [Tooltip("Text na tlačítku na úplně posledním snímku")]
    public string menuText = "Menu";

    [Header("Tutorial Sprites")]
    public List<Sprite> tutorialSlides = new List<Sprite>();

    /// <summary>
    /// Index into tutorialSlides, kept between 0 and Count - 1 by the button handlers whenever the
    /// list is not empty.
    /// </summary>
    private int currentIndex = 0;
    /// <summary>
    /// Found among the Next button's children; when it is missing the label just stays as designed.
    /// </summary>
    private TMP_Text nextBtnText;

    void Start()
    {
        // Zjištění a inicializace textu přímo na tlačítku .Next
        if (nextButton != null)
        {
            // Expects a TextMeshPro label somewhere under the button, not a legacy UI Text.
            nextBtnText = nextButton.GetComponentInChildren<TMP_Text>();
            nextButton.onClick.AddListener(OnNextButtonClicked);
        }

        if (prevButton != null)
        {
            prevButton.onClick.AddListener(PrevSlide);
        }

        // Shows the first slide and sets both buttons right away, so the initial state does not
        // depend on what the scene was saved with.
        UpdateSlide();
    }

    // Logika pro chytré tlačítko Next
    private void OnNextButtonClicked()
    {
        // Pokud jsme na posledním snímku a klikneme na "Menu", přesuneme se do hlavního menu
        if (currentIndex >= tutorialSlides.Count - 1)
        {
            // An empty slide list also ends here, because Count - 1 is -1, so with no slides Next
            // goes straight to the menu.
            GoToMainMenu();
        }
        else
        {
            currentIndex++;
            UpdateSlide();
        }
    }

    /// <summary>
    /// Does nothing on the first slide, which backs up the disabled Prev button.
    /// </summary>
    private void PrevSlide()
    {
        if (currentIndex > 0)
        {
            currentIndex--;
            UpdateSlide();
        }
    }

    private void UpdateSlide()
    {
        // With no slides or no image nothing is updated, and the button states and label keep
        // their scene values.
        if (tutorialSlides.Count == 0 || slideDisplayImage == null)
            return;

        // Safe only while the list isn't changed at runtime; shrinking it below currentIndex + 1
        // would throw here.
        slideDisplayImage.sprite = tutorialSlides[currentIndex];

        // Vypnutí šipky Zpět na úplně prvním snímku
        if (prevButton != null)
            prevButton.interactable = (currentIndex > 0);

        // Kontrolujeme, zda jsme právě na posledním snímku
        bool isLastSlide = (currentIndex == tutorialSlides.Count - 1);

        // Dynamická změna popisku v UI tlačítka
        if (nextBtnText != null)
        {
            // With a single slide the label reads menuText immediately, so the first click leaves
            // the tutorial.
            nextBtnText.text = isLastSlide ? menuText : nextText;
        }
    }

    // Funkce pro načtení hlavní scény 
    private void GoToMainMenu()
    {
        // Loads by name, so a scene called "MainMenu" must be included in the build settings or
        // the load fails.
        SceneManager.LoadScene("MainMenu");
    }
}
