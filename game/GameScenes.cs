/*
 * Register gives the player one builder per scene name, and the player calls that builder each
 * time the scene loads. Awake and then Start run only after the builder returns, so every field a
 * manager reads there must be set inside its builder. The helpers create objects at the root or
 * under a parent in creation order, which is also the order the text screen lists them in. Typed
 * commands and tests find them by these exact names.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's three scenes, built in code in place of the engine's scene files: the objects, the
/// fields set on them and the buttons' OnClick wiring. Missing art is a blank sprite with a name.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// Must run before Player.Run or Begin, which look the name up in the scene table directly, so
    /// starting on a name never added throws. Adding a name twice keeps the later builder.
    /// </summary>
    public static void Register()
    {
        Player.AddScene("MainMenu", BuildMainMenu);
        Player.AddScene("BattleScene", BuildBattleScene);
        Player.AddScene("TutorialScene", BuildTutorialScene);
    }

    /// <summary>
    /// MainMenuManager's Awake has not run yet when its continueButton is set at the end. If that
    /// private field is renamed, GetField returns null and the SetValue call throws as the menu
    /// loads.
    /// </summary>
    private static void BuildMainMenu()
    {
        GameObject canvas = NewCanvas();
        MainMenuManager menu = new GameObject("MainMenuManager").AddComponent<MainMenuManager>();

        NewButton("newGameButton", canvas, "Nová hra").onClick.AddListener(menu.NewGame);
        Button continueButton = NewButton("continueButton", canvas, "Pokračovat");
        continueButton.onClick.AddListener(menu.ContinueGame);
        NewButton("tutorialButton", canvas, "Návod").onClick.AddListener(menu.OpenTutorialScene);
        NewButton("quitButton", canvas, "Konec").onClick.AddListener(menu.QuitGame);

        // A private [SerializeField], set as the scene loader sets it.
        typeof(MainMenuManager).GetField("continueButton", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(menu, continueButton);
    }

    private static void BuildBattleScene()
    {
        GameObject canvas = NewCanvas();
        BattleManager battle = new GameObject("BattleManager").AddComponent<BattleManager>();
        new GameObject("SituationDatabase").AddComponent<SituationDatabase>();

        battle.defaultTeacherSprite = NewSprite("teacher_default");
        battle.angryTeacherSprite = NewSprite("teacher_angry");
        battle.happyTeacherSprite = NewSprite("teacher_happy");
        battle.teacherImage = NewImage("teacherImage", canvas, battle.defaultTeacherSprite);

        battle.znamkaText = NewText("znamkaText", canvas, "");
        battle.vydrzText = NewText("vydrzText", canvas, "");

        GameObject bar = NewObject("maturitaBar", canvas);
        // rect is a field of the RectTransform object, so this sets the bar's own width. The tests
        // expect the marker's x to be the fill times this 400, e.g. 200 at half.
        bar.GetComponent<RectTransform>().rect.width = 400f;
        MaturitaStageBar stageBar = bar.AddComponent<MaturitaStageBar>();
        stageBar.fillImage = NewImage("maturitaFill", bar, null);
        // An Image starts at a fill of 1, so without this the bar would show full before any
        // progress.
        stageBar.fillImage.fillAmount = 0f;
        stageBar.progressMarker = NewObject("progressMarker", bar).GetComponent<RectTransform>();
        stageBar.stageLabel = NewText("stageLabel", bar, "");
        battle.maturitaBar = stageBar;

        battle.dialogueText = NewText("dialogueText", canvas, "");

        battle.mainActionPanel = NewObject("mainActionPanel", canvas);
        battle.zapusobitBtn = NewButton("zapusobitBtn", battle.mainActionPanel, "Zapůsobit");
        battle.zapusobitBtn.onClick.AddListener(battle.ActionZapusobit);
        battle.mazlicekBtn = NewButton("mazlicekBtn", battle.mainActionPanel, "Učitelský mazlíček");
        battle.mazlicekBtn.onClick.AddListener(battle.ActionMazlicek);
        battle.skipBtn = NewButton("skipBtn", battle.mainActionPanel, "Zdrhnout");
        battle.skipBtn.onClick.AddListener(battle.ActionSkip);

        battle.situationPanel = NewObject("situationPanel", canvas);
        battle.optionABtn = NewButton("optionABtn", battle.situationPanel, "");
        // The Button holds no text itself, so this finds the label child that NewButton made,
        // optionABtnLabel, which the tests read for each situation's choice text.
        battle.optionAText = battle.optionABtn.GetComponentInChildren<TMP_Text>();
        battle.optionBBtn = NewButton("optionBBtn", battle.situationPanel, "");
        battle.optionBText = battle.optionBBtn.GetComponentInChildren<TMP_Text>();
        battle.optionCBtn = NewButton("optionCBtn", battle.situationPanel, "");
        battle.optionCText = battle.optionCBtn.GetComponentInChildren<TMP_Text>();

        battle.staminaInfoPanel = NewObject("staminaInfoPanel", canvas);
        battle.staminaInfoText = NewText("staminaInfoText", battle.staminaInfoPanel, "");

        battle.gameOverPanel = NewObject("gameOverPanel", canvas);
        battle.menuBtn = NewButton("menuBtn", battle.gameOverPanel, "Menu");
        battle.winPanel = NewObject("winPanel", canvas);
        battle.winMenuBtn = NewButton("winMenuBtn", battle.winPanel, "Menu");

        battle.inGameMenuButton = NewButton("inGameMenuButton", canvas, "Menu");
    }

    private static void BuildTutorialScene()
    {
        // This scene gets no canvas or EventSystem; the slideshow's own object is the parent of
        // its image and buttons.
        TutorialSlideshow slideshow = NewObject("TutorialSlideshow", null).AddComponent<TutorialSlideshow>();
        slideshow.slideDisplayImage = NewImage("slideDisplayImage", slideshow.gameObject, null);
        slideshow.prevButton = NewButton("prevButton", slideshow.gameObject, "< Zpět");
        // nextText is read before the slideshow's Awake or Start has run, so the caption is
        // whatever value the field has on creation.
        slideshow.nextButton = NewButton("nextButton", slideshow.gameObject, slideshow.nextText);
        for (int i = 1; i <= 3; i++) slideshow.tutorialSlides.Add(NewSprite("tutorial_" + i));
    }

    private static GameObject NewCanvas()
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<GraphicRaycaster>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        return canvas;
    }

    private static GameObject NewObject(string name, GameObject parent)
    {
        GameObject gameObject = new GameObject(name);
        // A null parent leaves the object at the end of the scene's roots, where its constructor
        // put it. SetParent moves it to the end of the parent's children.
        if (parent != null) gameObject.transform.SetParent(parent.transform);
        return gameObject;
    }

    private static TMP_Text NewText(string name, GameObject parent, string text)
    {
        TMP_Text label = NewObject(name, parent).AddComponent<TMP_Text>();
        label.text = text;
        return label;
    }

    private static Image NewImage(string name, GameObject parent, Sprite sprite)
    {
        Image image = NewObject(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    private static Button NewButton(string name, GameObject parent, string label)
    {
        Button button = NewObject(name, parent).AddComponent<Button>();
        // The caption's child is named name + Label, e.g. newGameButtonLabel, which is how a
        // button's text is read by name.
        NewText(name + "Label", button.gameObject, label);
        return button;
    }

    private static Sprite NewSprite(string name)
    {
        // Only a name: the text screen prints it for an Image and the tests compare it.
        return new Sprite { name = name };
    }
}
